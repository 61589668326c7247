/*
 * Shows a player's kill count as two rolling digits and drives an Animator each fixed step. While
 * the ready flag is set, the count rolls down to 0 and is then blanked. When the flag clears, a
 * Used pulse fires once. Each upward step pulses Move and pops the changed digits to 1.1 scale,
 * which shrinks back to 1.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class UI_Kill : MonoBehaviour
{
	public Animator animator;

	public Sprite[] sprite;
	public SpriteRenderer[] spriteRenderer;

	public int playerID;
	private int now;
	public int target;
	public int showNow;

	private float size1;
	private float size2;

	private bool ready;
	private bool used;

	private void FixedUpdate()
	{
		Number();
	}

	/// <summary>
	/// Pulses an Animator bool: true for 0.1 seconds, then false.
	/// </summary>
	private IEnumerator Anim(string s)
	{
		animator.SetBool(s, true);
		yield return new WaitForSeconds(0.1f);
		animator.SetBool(s, false);
	}

	private void Number()
	{
		now = GameManager.singleton.kill[playerID];
		ready = GameManager.singleton.ready[playerID];

		// Ready restarts its pulse every fixed step while set. used marks that the next non-ready
		// step must fire Used once.
		if (ready)
		{
			now = 0;
			used = true;
			StartCoroutine(Anim("Ready"));
		}
		else if (used)
		{
			StartCoroutine(Anim("Used"));
			used = false;
		}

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
			// The ones digit always pops, and the tens digit pops only when the 11-step is kept: 3
			// toward 20 gives 14 with both popping.
			StartCoroutine(Anim("Move"));

			showNow++;
			size2 = 1.1f;

			if (showNow < now)
			{
				showNow += 10;
				if (showNow > now)
				{
					showNow -= 10;
				}
				else
				{
					size1 = 1.1f;
				}
			}
		}

		// When the ready roll-down reaches 0 the digits are cleared, and the check below keeps
		// them cleared while ready lasts.
		if (showNow <= 0)
		{
			showNow = 0;

			if (ready)
			{
                spriteRenderer[0].sprite = null;
				spriteRenderer[1].sprite = null;
			}
		}
		else if (showNow > 99)
		{
			showNow = 99;
		}

		if (!ready || (ready && showNow > 0))
		{
			spriteRenderer[0].sprite = sprite[showNow / 10];
			spriteRenderer[1].sprite = sprite[showNow % 10];
		}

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

		// In FixedUpdate, Time.deltaTime is the fixed step, so a 1.1 pop returns to 1 after 0.1
		// seconds of steps.
		spriteRenderer[0].transform.localScale = Vector3.one * size1;
		spriteRenderer[1].transform.localScale = Vector3.one * size2;
		if (size1 > 1)
		{
			size1 -= Time.deltaTime;
		}
		if (size1 < 1)
		{
			size1 = 1;
		}
		if (size2 > 1)
		{
			size2 -= Time.deltaTime;
		}
		if (size2 < 1)
		{
			size2 = 1;
		}
	}
}
