/*
 * Shows a player's bomb count as two digit sprites that roll toward the live value each fixed
 * step, grey the icon at index 2 when no bombs remain and grey leading zeros. showNow is public
 * and persists between steps, so a roll starts from whatever it holds.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_Boom : MonoBehaviour
{
	public Sprite[] sprite;
	public SpriteRenderer[] spriteRenderer;

	public int playerID;
	private int now;
	public int showNow;

	private void FixedUpdate()
	{
		now = GameManager.singleton.player[playerID].gun.boom;

		if (now <= 0) spriteRenderer[2].color = new Color(0.5f, 0.5f, 0.5f, 1f);
		else spriteRenderer[2].color = Color.white;

		// Steps by 11 while the gap is at least 11, else by 1: from 0 toward 25 it shows 11, 22,
		// 23, 24, 25.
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
