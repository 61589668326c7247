/*
 * Keeps a sprite's draw order tied to its ground-level height y, using the same -32 scale as Item,
 * and refreshes it every unpaused frame.
 */
using UnityEngine;

public class Layer : MonoBehaviour
{
    public float y;
    SpriteRenderer spriteRenderer;
    public bool destroyNow;
    public bool pix;
    private void Start()
    {
        spriteRenderer = GetComponent<SpriteRenderer>();
        spriteRenderer.sortingOrder = (int)((transform.position.y - y) * -32f);
        if (destroyNow)
        {
            Destroy(this);
        }
        if (pix)
        {
            Vector2 pos;
            // Snaps the position to a 1/32-unit grid: x 1.04 gives 33.28, which rounds to 33, so
            // 1.03125.
            pos.x = Mathf.Round(transform.position.x / 0.03125f) * 0.03125f;
            pos.y = Mathf.Round(transform.position.y / 0.03125f) * 0.03125f;
            transform.position = pos;
        }
    }

    private void Update()
    {
        if (GameManager.singleton.isPaused)
        {
            return;
        }
        spriteRenderer.sortingOrder = (int)((transform.position.y - y) * -32f);
    }
}
