/*
 * Freezes the assigned Animator while GameManager reports a pause, by switching it off each frame.
 */
using UnityEngine;

public class PauseAnim : MonoBehaviour
{
    public Animator animator;

    private void Update()
    {
        if (GameManager.singleton.isPaused)
        {
            animator.enabled = false;
        }
        else
        {
            animator.enabled = true;
        }
    }
}
