/*
 * Shows the ammo of gun slot 4 as three digit sprites that roll toward the live count each fixed
 * step, with leading zeros greyed. The icon at index 3 is greyed when the count is 0 or less. This
 * panel has no reload handling. When UI activates it from the b panel, it starts from that panel's
 * reserve count; from the a panel it starts from 0.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_Gun_2 : MonoBehaviour
{
	public Sprite[] sprite;
	public SpriteRenderer[] spriteRenderer;

	public int playerID;
	private int now;
	public int showNow;

	private void FixedUpdate()
	{
		now = GameManager.singleton.player[playerID].gun.bulletCount[4];

		if (now <= 0) spriteRenderer[3].color = new Color(0.5f, 0.5f, 0.5f, 1f);
		else spriteRenderer[3].color = Color.white;

		// Steps by 111, 11 or 1, the largest that does not overshoot: from 0 toward 15 it shows
		// 11, 12, 13, 14, 15.
		if (showNow > now)
		{
			showNow--;

			if (showNow > now)
			{
				showNow -= 10;

				if (showNow > now)
				{
					showNow -= 100;

					if (showNow < now)
					{
						showNow += 100;
					}
				}
				else if (showNow != now)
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

				if (showNow < now)
				{
					showNow += 100;

					if (showNow > now)
					{
						showNow -= 100;
					}
				}
				else if (showNow != now)
				{
					showNow -= 10;
				}
			}
		}

		if (showNow < 0)
		{
			showNow = 0;
		}
		else if (showNow > 999)
		{
			showNow = 999;
		}

		spriteRenderer[0].sprite = sprite[showNow / 100];
		spriteRenderer[1].sprite = sprite[showNow / 10 % 10];
		spriteRenderer[2].sprite = sprite[showNow % 10];

		spriteRenderer[0].color = Color.white;
		spriteRenderer[1].color = Color.white;
		spriteRenderer[2].color = Color.white;

		if (showNow / 100 == 0)
		{
			spriteRenderer[0].color = new Color(0.5f, 0.5f, 0.5f, 1f);
			if (showNow / 10 % 10 == 0)
			{
				spriteRenderer[1].color = new Color(0.5f, 0.5f, 0.5f, 1f);
				if (showNow % 10 == 0)
				{
					spriteRenderer[2].color = new Color(0.5f, 0.5f, 0.5f, 1f);
				}
			}
		}
	}
}
