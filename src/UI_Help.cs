/*
 * Pressing this object activates help and deactivates self.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class UI_Help : MonoBehaviour, IPointerDownHandler
{
	public GameObject help;
	public GameObject self;

	public void OnPointerDown(PointerEventData eventData)
	{
		help.SetActive(true);
		self.SetActive(false);
	}
}
