/*
 * Shows the magazine count and the reserve count of the current gun as two three-digit rows. Each
 * row rolls toward its live value every fixed step, and leading zeros are greyed. The gun type is
 * read each step and indexes both bulletCount and bulletLeft. The icon shows sprite 10 plus the
 * type and is greyed while reloading or when both counts are empty. UI copies showNow and showLeft
 * into this panel and calls Gun when it activates it.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_Gun_1 : MonoBehaviour
{
	public Sprite[] sprite;
	public SpriteRenderer[] spriteRenderer;

	public int playerID;
	private int gunType;
	private int left;
	private int now;
	public int showLeft;
	public int showNow;

	/// <summary>
	/// Sets the icon at renderer 6 to sprite 10 + type, so type 2 uses sprite 12. Digits use
	/// indexes 0 to 9, so icons stay clear of them.
	/// </summary>
	public void Gun(int type) 
	{ 
		spriteRenderer[6].sprite = sprite[10 + type];
	}

	private void FixedUpdate()
	{
		gunType = GameManager.singleton.player[playerID].gun.GunType;

		left = GameManager.singleton.player[playerID].gun.bulletLeft[gunType];
		now = GameManager.singleton.player[playerID].gun.bulletCount[gunType];

		// During a reload the magazine is counted into the reserve and shown as empty: 12 loaded
		// and 30 in reserve display as 0 and 42.
		if (GameManager.singleton.player[playerID].gun.isReloading)
		{
			left += now;
			now = 0;

			spriteRenderer[6].color = new Color(0.5f, 0.5f, 0.5f, 1f);
            spriteRenderer[7].enabled = true;
		}
		else
		{
			spriteRenderer[6].color = Color.white;
			spriteRenderer[7].enabled = false;
		}

		// Greys the icon when both counts are empty. Otherwise it whitens the icon only when the
		// reload renderer is off, so the reload grey set above stays.
		if (left <= 0 && now <= 0) spriteRenderer[6].color = new Color(0.5f, 0.5f, 0.5f, 1f);
		else if (!spriteRenderer[7].enabled) spriteRenderer[6].color = Color.white;

		// The magazine row steps by 111, 11 or 1, the largest that does not overshoot, as the
		// other counters do.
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

		// The reserve row rolls on its own with the same step rule, so both rows can move on one
		// step.
		if (showLeft > left)
		{
			showLeft--;

			if (showLeft > left)
			{
				showLeft -= 10;

				if (showLeft > left)
				{
					showLeft -= 100;

					if (showLeft < left)
					{
						showLeft += 100;
					}
				}
				else if (showLeft != left)
				{
					showLeft += 10;
				}
			}
		}
		else if (showLeft < left)
		{
			showLeft++;

			if (showLeft < left)
			{
				showLeft += 10;

				if (showLeft < left)
				{
					showLeft += 100;

					if (showLeft > left)
					{
						showLeft -= 100;
					}
				}
				else if (showLeft != left)
				{
					showLeft -= 10;
				}
			}
		}

		// Both values are clamped to 0..999 so every digit index stays between 0 and 9.
		if (showNow < 0)
		{
			showNow = 0;
		}
		else if (showNow > 999)
		{
			showNow = 999;
		}

		if (showLeft < 0)
		{
			showLeft = 0;
		}
		else if (showLeft > 999)
		{
			showLeft = 999;
		}

		spriteRenderer[0].sprite = sprite[showNow / 100];
		spriteRenderer[1].sprite = sprite[showNow / 10 % 10];
		spriteRenderer[2].sprite = sprite[showNow % 10];

		spriteRenderer[3].sprite = sprite[showLeft / 100];
		spriteRenderer[4].sprite = sprite[showLeft / 10 % 10];
		spriteRenderer[5].sprite = sprite[showLeft % 10];

        // Refreshes the icon each step for types 1 to 3 only, so only sprites 11 to 13 are used
        // here.
        if (gunType >= 1 && gunType <= 3)
		{
			spriteRenderer[6].sprite = sprite[10 + gunType];
		}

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

		spriteRenderer[3].color = Color.white;
		spriteRenderer[4].color = Color.white;
		spriteRenderer[5].color = Color.white;

		if (showLeft / 100 == 0)
		{
			spriteRenderer[3].color = new Color(0.5f, 0.5f, 0.5f, 1f);
			if (showLeft / 10 % 10 == 0)
			{
				spriteRenderer[4].color = new Color(0.5f, 0.5f, 0.5f, 1f);
				if (showLeft % 10 == 0)
				{
					spriteRenderer[5].color = new Color(0.5f, 0.5f, 0.5f, 1f);
				}
			}
		}
	}
}
