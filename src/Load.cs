/*
 * Runs a loading screen that carries over into scene 2. It loads that scene in the background and
 * holds activation until progress reaches 0.9 and 3.4 seconds have passed. Then it fades itself
 * out and is destroyed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class Load : MonoBehaviour
{
    AsyncOperation load;
    float t;

    private void Start()
    {
        DontDestroyOnLoad(gameObject);
        load = SceneManager.LoadSceneAsync(2);
        load.allowSceneActivation = false;
        Time.timeScale = 1;
    }

    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            Application.Quit();
        }
        t += Time.deltaTime;
        if (load.progress >= 0.9f && t>3.4f)
        {
            load.allowSceneActivation = true;
            StartCoroutine(Hide());
            enabled = false;
        }
    }

    IEnumerator Hide()
    {
        SpriteRenderer spriteRenderer = GetComponent<SpriteRenderer>();
        // Alpha drops by 1 per second, so a fully opaque sprite fades in about one second.
        // Disabling the component does not stop this coroutine.
        while (spriteRenderer.color.a > 0)
        {
            spriteRenderer.color -= new Color(0, 0, 0, Time.deltaTime * 1);
            yield return null;
        }
        Destroy(gameObject);
    }
}
