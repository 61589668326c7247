/*
 * Animates a falling sprite, then fixes it on the ground. Its creator sets y as the landing height
 * and vx, vy and ve as velocities. Update moves and spins it under 9.8 units per second squared of
 * gravity until it reaches y. It then snaps position and rotation, leaves a floor blood sprite for
 * a head, and parents the result to the Ground under it.
 */
using UnityEngine;

public class Drop : MonoBehaviour
{
    public float y;
    public float vx;
    public float vy;
    /// <summary>
    /// Spin rate in degrees per second about z.
    /// </summary>
    public float ve;
    public bool isHead;

    void Start()
    {
        transform.parent = null;
        // Lower landing heights get higher sorting orders, so lower pieces draw in front: y 2
        // gives -64, y -1 gives 32.
        GetComponent<SpriteRenderer>().sortingOrder = (int)(y * -32f);
    }

    void Update()
    {
        if (GameManager.singleton.isPaused)
        {
            return;
        }
        if (transform.position.y > y)
        {
            transform.localPosition += vy * Time.deltaTime * Vector3.up + vx * Time.deltaTime * Vector3.right;
            transform.localEulerAngles += Time.deltaTime * ve * Vector3.forward;
            vy -= Time.deltaTime * 9.8f;
        }
        else
        {
            // Rounds to a 1/32-unit grid, using the landing height rather than the current y.
            Vector2 p = new Vector2(Mathf.Round(transform.position.x / 0.03125f) * 0.03125f, Mathf.Round(y / 0.03125f) * 0.03125f);
            transform.localPosition = p;
            // A piece that landed more than a quarter turn from upright lies flipped at 180,
            // otherwise upright.
            if (transform.localEulerAngles.z > 90f && transform.localEulerAngles.z < 270f)
            {
                transform.localEulerAngles = Vector3.forward * 180f;
            }
            else
            {
                transform.localEulerAngles = Vector3.zero;
            }
            if (isHead)
            {
                // A head leaves a separate floor blood sprite from indices 4-8; moving left faster
                // than 1 mirrors it with x scale -1, and slow heads use bloodOnFloor2.
                SpriteRenderer head = new GameObject().AddComponent<SpriteRenderer>();
                head.transform.position = transform.position;
                transform.localEulerAngles = Vector3.forward * 90f;
                if (vx > 1)
                {
                    head.sprite = GameManager.singleton.bloodOnFloor[Random.Range(4, 9)];
                }
                else if (vx < -1)
                {
                    head.sprite = GameManager.singleton.bloodOnFloor[Random.Range(4, 9)];
                    head.transform.localScale = Vector3.one - Vector3.right * 2;
                }
                else
                {
                    head.sprite = GameManager.singleton.bloodOnFloor2[Random.Range(4, 9)];
                }
                // Wraps the position into 0-100 within its chunk and floors the chunk index: x =
                // -30 gives 70 and chunk -1, so the sprite goes under Ground 7 of chunk -1.
                float x = head.transform.position.x % 100;
                if (x < 0)
                {
                    x += 100;
                }
                float y = head.transform.position.y % 100;
                if (y < 0)
                {
                    y += 100;
                }
                int chunkX = (int)(head.transform.position.x / 100);
                if (head.transform.position.x < 0 && x > 0) chunkX--;
                int chunkY = (int)(head.transform.position.y / 100);
                if (head.transform.position.y < 0 && y > 0) chunkY--;
                head.transform.parent = GroundManager.singleton.FindChunk(chunkX, chunkY).grounds[(int)(x / 10), (int)(y / 10)].transform;
                head.sortingLayerName = "Ground";
                head.sortingOrder = 100;
                head.material = GameManager.singleton.defaltMaterial;
            }
            else
            {
                SpriteRenderer sr = GetComponent<SpriteRenderer>();
                sr.sortingLayerName = "Ground";
                sr.sortingOrder = 100;
            }
            // Destroy removes only this component, at the end of the frame, so the lines below
            // still run and the sprite stays in the scene.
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
            // Parenting to the Ground at the landing cell makes the piece show and hide with that
            // Ground.
            transform.parent = GroundManager.singleton.FindChunk(_chunkX, _chunkY).grounds[(int)(_x / 10), (int)(_y / 10)].transform;
        }
    }
}
