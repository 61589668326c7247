using UnityEngine;

/// <summary>
/// Body left behind by a killed zombie: it faces the way it was shot, falls over on that side and
/// then lies on its ground block.
/// </summary>
public class Body : MonoBehaviour
{
    public bool isLeft;
    public SpriteRenderer spriteRenderer;
    private float t;

    void Start()
    {
        // Spawned as a child of the dying zombie, which is destroyed at the end of this frame.
        transform.parent = null;
        spriteRenderer.flipX = isLeft;
        // Lower ground positions draw in front; sorting order scales by -32 per unit of y.
        spriteRenderer.sortingOrder = (int)(transform.position.y * -32f);
    }

    void Update()
    {
        if (GameManager.singleton.isPaused)
        {
            return;
        }
        t += Time.deltaTime;
        // Falls over in 0.3 s, speeding up like a toppling body: +90 degrees lays it to the left,
        // -90 to the right.
        if (t < 0.3f)
        {
            transform.localEulerAngles = Vector3.forward * (isLeft ? 90f : -90f) * (t / 0.3f) * (t / 0.3f);
        }
        else
        {
            transform.localEulerAngles = Vector3.forward * (isLeft ? 90f : -90f);
            // Snaps to a 1/32-unit grid so sprites align to pixels.
            transform.localPosition = new Vector2(Mathf.Round(transform.position.x / 0.03125f) * 0.03125f, Mathf.Round(transform.position.y / 0.03125f) * 0.03125f);
            spriteRenderer.sortingLayerName = "Ground";
            spriteRenderer.sortingOrder = 100;
            // Only this component is removed; the code below still runs this frame and parents the
            // body to the ground block so it hides with it.
            Destroy(this);

            float _x = transform.position.x % 100;
            if (_x < 0)
            {
                _x += 100;
            }
            float _y = transform.position.y % 100;
            if (_y < 0)
            {
                _y += 100;
            }
            int _chunkX = (int)(transform.position.x / 100);
            if (transform.position.x < 0 && _x > 0) _chunkX--;
            int _chunkY = (int)(transform.position.y / 100);
            if (transform.position.y < 0 && _y > 0) _chunkY--;
            transform.parent = GroundManager.singleton.FindChunk(_chunkX, _chunkY).grounds[(int)(_x / 10), (int)(_y / 10)].transform;
        }
    }
}
