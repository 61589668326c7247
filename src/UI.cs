/*
 * Keeps one of three ammo panels active for a player, chosen each frame from the gun type: 0 shows
 * a, 1 to 3 show b, 4 shows c, and any other value leaves the panels unchanged. A switch runs only
 * while the wanted panel is inactive, so it happens once per change, and it copies the previous
 * panel's shown count so the new counter rolls on from it.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class UI : MonoBehaviour
{
	public UI_Gun_0 a;
	public UI_Gun_1 b;
	public UI_Gun_2 c;

	private int gunType;
	public int playerID;

	void Update()
	{
		gunType = GameManager.singleton.player[playerID].gun.GunType;

		if (gunType == 0 && !a.gameObject.activeSelf)
		{
			if (b.gameObject.activeSelf) a.showNow = b.showNow;
			else a.showNow = 0;

			a.gameObject.SetActive(true);
			b.gameObject.SetActive(false);
			c.gameObject.SetActive(false);
		}
		else if (
			gunType >= 1 &&
			gunType <= 3 &&
			!b.gameObject.activeSelf
		)
		{
			if (a.gameObject.activeSelf)
			{
				b.showNow = a.showNow;
				b.showLeft = 0;
			}
			else
			{
				b.showNow = 0;
				b.showLeft = c.showNow;
			}

			b.showNow = a.showNow;
			b.showLeft = 0;
			// Sets b's gun icon at once rather than waiting for b's next FixedUpdate.
			b.Gun(gunType);

			a.gameObject.SetActive(false);
			b.gameObject.SetActive(true);
			c.gameObject.SetActive(false);
		}
		else if (gunType == 4 && !c.gameObject.activeSelf)
		{
			if (a.gameObject.activeSelf) c.showNow = 0;
			else c.showNow = b.showLeft;

			a.gameObject.SetActive(false);
			b.gameObject.SetActive(false);
			c.gameObject.SetActive(true);
		}
	}
}
