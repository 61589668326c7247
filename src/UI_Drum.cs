/*
 * Shows a player's drum count as two digit sprites that roll toward the live value each fixed
 * step, grey the icon at index 2 when the count is 0 or less and grey leading zeros. A shown 7
 * reads as a grey 0 and a white 7.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_Drum : MonoBehaviour
{
	public Sprite[] sprite;
	public SpriteRenderer[] spriteRenderer;

	public int playerID;
	private int now;
	public int showNow;

	private void FixedUpdate()
	{
		now = GameManager.singleton.player[playerID].drum;

		if (now <= 0) spriteRenderer[2].color = new Color(0.5f, 0.5f, 0.5f, 1f);
		else spriteRenderer[2].color = Color.white;

		// Steps by 11 while the gap is at least 11, else by 1, with each overshoot undone.
		if (showNow > now)
		{
			showNow--;

			if (showNow > now)
			{
				showNow -= 10;

				if (showNow < now)
				{
					showNow += 10;
				}
			}
		}
		else if (showNow < now)
		{
			showNow++;

			if (showNow < now)
			{
				showNow += 10;
				if (showNow > now)
				{
					showNow -= 10;
				}
			}
		}

		if (showNow < 0)
		{
			showNow = 0;
		}
		else if (showNow > 99)
		{
			showNow = 99;
		}

		spriteRenderer[0].sprite = sprite[showNow / 10];
		spriteRenderer[1].sprite = sprite[showNow % 10];

		spriteRenderer[0].color = Color.white;
		spriteRenderer[1].color = Color.white;

		if (showNow / 10 == 0)
		{
			spriteRenderer[0].color = new Color(0.5f, 0.5f, 0.5f, 1f);
			if (showNow % 10 == 0)
			{
				spriteRenderer[1].color = new Color(0.5f, 0.5f, 0.5f, 1f);
			}
		}
	}
}
