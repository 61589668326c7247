using UnityEngine;

/// <summary>
/// Blood from a wound. type true is a drop thrown from body height that falls under gravity until
/// it reaches its ground line y; type false starts on the ground and slides to a stop. Either one
/// is left as a stain on its ground block.
/// </summary>
public class Blood : MonoBehaviour
{
    public bool type;
    public float y;
    public float vx;
    public float vy;
    private SpriteRenderer spriteRenderer;

    void Start()
    {
        spriteRenderer = GetComponent<SpriteRenderer>();
        if (type)
        {
            spriteRenderer.sprite = GameManager.singleton.bloodS[Random.Range(0, GameManager.singleton.bloodS.Length)];
            // Lower ground positions draw in front; sorting order scales by -32 per unit of y.
            spriteRenderer.sortingOrder = (int)(y * -32f);
        }
        else
        {
            Stain();
        }
    }

    void Update()
    {
        if (GameManager.singleton.isPaused)
        {
            return;
        }
        if (type)
        {
            if (transform.position.y > y)
            {
                transform.localPosition += vy * Time.deltaTime * Vector3.up + vx * Time.deltaTime * Vector3.right;
                vy -= Time.deltaTime * 9.8f;
            }
            else
            {
                // Snaps the landing point to a 1/32-unit grid so sprites align to pixels.
                transform.localPosition = new Vector2(Mathf.Round(transform.position.x / 0.03125f) * 0.03125f, Mathf.Round(y / 0.03125f) * 0.03125f);
                Stain();
                Land();
            }
        }
        else
        {
            // Slides along the shot line, losing 5 units per second of speed; from 2 it stops
            // after 0.4 units.
            Vector2 v = new Vector2(vx, vy);
            float speed = v.magnitude - Time.deltaTime * 5f;
            if (speed > 0)
            {
                transform.localPosition += vy * Time.deltaTime * Vector3.up + vx * Time.deltaTime * Vector3.right;
                v = v.normalized * speed;
                vx = v.x;
                vy = v.y;
            }
            else
            {
                transform.localPosition = new Vector2(Mathf.Round(transform.position.x / 0.03125f) * 0.03125f, Mathf.Round(transform.position.y / 0.03125f) * 0.03125f);
                Land();
            }
        }
    }

    /// <summary>
    /// Floor sprite on the ground layer. Indices 4 to 8 are the head splats Drop uses, so stains
    /// take 0 to 3: a directional one, mirrored for leftward motion, when moving fast sideways.
    /// </summary>
    private void Stain()
    {
        if (vx > 1)
        {
            spriteRenderer.sprite = GameManager.singleton.bloodOnFloor[Random.Range(0, 4)];
        }
        else if (vx < -1)
        {
            spriteRenderer.sprite = GameManager.singleton.bloodOnFloor[Random.Range(0, 4)];
            spriteRenderer.flipX = true;
        }
        else
        {
            spriteRenderer.sprite = GameManager.singleton.bloodOnFloor2[Random.Range(0, 4)];
        }
        spriteRenderer.sortingLayerName = "Ground";
        spriteRenderer.sortingOrder = 100;
    }

    /// <summary>
    /// Parents the stain to its ground block so it hides with it, and removes this component.
    /// </summary>
    private void Land()
    {
        Destroy(this);
        // World position converted to chunk-local coordinates; % keeps the sign, so negatives are
        // shifted into 0-100.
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
