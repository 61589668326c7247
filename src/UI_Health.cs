/*
 * Mirrors a player's HP and protect values as rows of 6 and 3 icons, enabling the first HP or
 * protect icons and hiding the rest. Cached values limit the work to changes. An out-of-range
 * value updates the cache but leaves the icons as they were.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_Health : MonoBehaviour
{
	private int health;
	private int protect;

	public SpriteRenderer[] h;
	public SpriteRenderer[] p;
	public int playerID;

	void Update()
	{
		if (health != GameManager.singleton.player[playerID].HP)
		{
			health = GameManager.singleton.player[playerID].HP;

			if (health >= 0 && health <= 6)
			{
				// HP 4 enables h[0] to h[3] and disables h[4] and h[5].
				for (int i = 0; i < health; i++)
				{
					h[i].enabled = true;
				}
				for (int i = health; i < 6; i++)
				{
					h[i].enabled = false;
				}
			}
		}

		if (protect != GameManager.singleton.player[playerID].protect)
		{
			protect = GameManager.singleton.player[playerID].protect;

			if (protect >= 0 && protect <= 3)
			{
				for (int i = 0; i < protect; i++)
				{
					p[i].enabled = true;
				}
				for (int i = protect; i < 3; i++)
				{
					p[i].enabled = false;
				}
			}
		}
	}
}
