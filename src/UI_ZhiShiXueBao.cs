/*
 * Colors the renderer white while the player's hasXueBao flag is set and grey otherwise,
 * recoloring only on change. The cache starts false, so the scene color stays until the flag is
 * first set.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_ZhiShiXueBao : MonoBehaviour
{
	public int playerID;
	public SpriteRenderer spriteRenderer;

	private bool now;

	private void Start()
	{
		now = false;
	}

	void Update()
	{
		if (GameManager.singleton.player[playerID].hasXueBao != now)
		{
			if (GameManager.singleton.player[playerID].hasXueBao)
			{
				spriteRenderer.color = Color.white;
				now = true;
			}
			else
			{
				spriteRenderer.color = new Color(0.5f, 0.5f, 0.5f, 1f);
				now = false;
			}
		}
	}
}
