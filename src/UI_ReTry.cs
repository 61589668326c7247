/*
 * Starts loading build scene 1 in the background at Start but holds its activation. Pressing this
 * object, or holding joystick button 0, releases it, and the loaded scene then takes over.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class UI_ReTry : MonoBehaviour, IPointerDownHandler
{
	private AsyncOperation load;

	void Start()
	{
		load = SceneManager.LoadSceneAsync(1);
		load.allowSceneActivation = false;
	}

	// Update is called once per frame
	void Update()
	{
		if (Input.GetKey(KeyCode.JoystickButton0))
		{
			load.allowSceneActivation = true;
		}
	}

	public void OnPointerDown(PointerEventData eventData)
	{
		load.allowSceneActivation = true;
	}
}
