/*
 * Places a phone HUD element from pos: x is 5 × width/height × pos.x (1920×1080 with pos.x 1 gives
 * about 8.89) and y is 5 × pos.y, except that the two bottom corners get fixed heights. Off phones
 * it removes itself in Update. With a controller it keeps the plain placement.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_Fitter : MonoBehaviour
{
	public Vector2 pos;

	void Start()
	{
		transform.localPosition = new Vector3(5f / Screen.height * Screen.width * pos.x, 5 * pos.y);

		if (pos.y == -1 && pos.x == 1)
			transform.localPosition = new Vector3(5f / Screen.height * Screen.width * pos.x - 2, 3.5f);
		else if (pos.y == -1 && pos.x == -1)
			transform.localPosition = new Vector3(5f / Screen.height * Screen.width * pos.x, 3);
		else Destroy(this);
	}

	void Update()
	{
		if (!GameManager.singleton.isPhone)
		{
			Destroy(this);
			return;
		}

		if (GameManager.singleton.isController)
		{
			transform.localPosition = new Vector3(5f / Screen.height * Screen.width * pos.x, 5 * pos.y);
		}
        else
		{
			if (pos.y == -1 && pos.x == 1)
				transform.localPosition = new Vector3(5f / Screen.height * Screen.width * pos.x - 2, 3.5f);
			else if (pos.y == -1 && pos.x == -1)
				transform.localPosition = new Vector3(5f / Screen.height * Screen.width * pos.x, 3);
			else Destroy(this);
		}
	}
}
