/*
 * Runs the title screen: scene 1 loads in the background. After 6 seconds, any key shows the
 * sprite, plays the sound, removes the objects named 1 and 2, and lets the scene activate.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class Menu : MonoBehaviour
{
    float t;
    bool hasStart;
    AsyncOperation load;
    AudioSource audioSource;
    SpriteRenderer spriteRenderer;

    private void Start()
    {
        DontDestroyOnLoad(gameObject);
        load = SceneManager.LoadSceneAsync(1);
        load.allowSceneActivation = false;
        audioSource = GetComponent<AudioSource>();
        spriteRenderer = GetComponent<SpriteRenderer>();
    }

    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            Application.Quit();
        }
        // The object outlives the scene change through DontDestroyOnLoad and removes itself once
        // the sound stops.
        if (hasStart && !audioSource.isPlaying)
        {
            Destroy(gameObject);
        }
        t += Time.deltaTime;
        if (t > 6 && Input.anyKeyDown && !hasStart)
        {
            spriteRenderer.enabled = true;
            audioSource.Play();
            Destroy(GameObject.Find("1"));
            Destroy(GameObject.Find("2"));
            hasStart = true;
            load.allowSceneActivation = true; 
        }
    }
}
