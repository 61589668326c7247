/*
 * Rises one unit per second from its spawn point, fading as it climbs, and destroys itself after
 * one unit; one spawn in three, when Random.Range(0, 3) returns 0, shows the alternate sprite.
 */
using UnityEngine;

public class Health : MonoBehaviour
{
    Vector3 start;
    public SpriteRenderer spriteRenderer;
    public Sprite sprite;
    void Start()
    {
        start = transform.position;
        if (Random.Range(0, 3) == 0)
        {
            spriteRenderer.sprite = sprite;
        }
    }

    // Update is called once per frame
    void Update()
    {
        transform.position += Vector3.up * Time.deltaTime;
        if (transform.position.y - start.y < 1)
        {
            // Alpha is one minus the height risen, e.g. 0.25 units up gives 0.75.
            spriteRenderer.color = new Color(1f, 1f, 1f, 1 - (transform.position.y - start.y));
        }
        else
        {
            Destroy(gameObject);
        }
    }
}
