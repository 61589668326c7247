/*
 * Shows the ammo of gun slot 0 as three digit sprites that roll toward the live bullet count each
 * fixed step, with leading zeros greyed. While the gun reloads, the target becomes 0, the icon at
 * index 3 turns grey and the renderer at index 4 is shown.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_Gun_0 : MonoBehaviour
{
	public Sprite[] sprite;
	public SpriteRenderer[] spriteRenderer;

	public int playerID;
	private int now;
	public int showNow;

	private void FixedUpdate()
	{
		now = GameManager.singleton.player[playerID].gun.bulletCount[0];

		if (GameManager.singleton.player[playerID].gun.isReloading)
		{
			now = 0;
			spriteRenderer[3].color = new Color(0.5f, 0.5f, 0.5f, 1f);
			spriteRenderer[4].enabled = true;
		}
		else
		{
			spriteRenderer[3].color = Color.white;
			spriteRenderer[4].enabled = false;
		}

		// Steps by 111, 11 or 1, the largest that does not overshoot, and each inner check undoes
		// a step that went too far: from 250 toward 20 it shows 139, 28, 27 and so on.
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

		// The clamp to 0..999 keeps each of the three digits a valid index from 0 to 9.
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
