using UnityEngine;
using UnityEngine.UI;

public class UI_Score : MonoBehaviour
{
	public Text score;

	void Start()
	{
		// Written in Start too, so the first frame is filled.
		score.text = "分数: " + GameManager.singleton.score.ToString();
	}

	// Update is called once per frame
	void Update()
	{
		// Rebuilds the string every frame.
		score.text = "分数: " + GameManager.singleton.score.ToString();
	}
}
