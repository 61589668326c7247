/*
 * Runs hit detection for a fired projectile along its path each frame, damaging zombies it sweeps
 * through and spawning blood, bodies and heads for kills. Start records the spawn point, the
 * previous position and the initial velocity. Update then casts a ray from the previous position
 * to the current one, so contacts between frames are not skipped, and saves the new position for
 * the next frame. Each damaged zombie is recorded and counted against maxHit. When maxHit runs
 * out, or a physics collision occurs, the Rigidbody2D is removed, the sprite hidden and life cut
 * to 0.05 seconds so the object is destroyed shortly after.
 */
using System.Collections.Generic;
using UnityEngine;

public class Bullet : MonoBehaviour
{
    public SpriteRenderer spriteRenderer;
    /// <summary>
    /// Must be assigned before Start, which reads its velocity; once the bullet stops it is
    /// destroyed, and the null checks below rely on that.
    /// </summary>
    public Rigidbody2D rb;
    /// <summary>
    /// Number of zombies this bullet can still damage; each damaging hit lowers it by one, and at
    /// zero the bullet stops.
    /// </summary>
    public int maxHit;
    /// <summary>
    /// Damage subtracted from a zombie's hp per hit, and passed to Drum.Hit on collision.
    /// </summary>
    public int hurt;
    /// <summary>
    /// Seconds left before the bullet destroys itself; set to 0.05 when it stops.
    /// </summary>
    private float life = 0.5f;
    private Vector3 start;
    /// <summary>
    /// Position at the end of the last Update, used as the start of this frame's ray.
    /// </summary>
    private Vector2 old;
    /// <summary>
    /// Point of the most recent damaging hit; the bullet is moved there when its hits run out.
    /// </summary>
    private Vector3 last;
    /// <summary>
    /// Initial velocity, used for knockback and blood directions even after rb is gone.
    /// </summary>
    private Vector3 v;
    /// <summary>
    /// Colliders already damaged, so a zombie crossed by several frames' rays is hurt only once.
    /// </summary>
    private List<Collider2D> hitted;
    /// <summary>
    /// Index into GameManager.singleton.kill credited for kills.
    /// </summary>
    public int playerID;
    void Start()
    {
        start = transform.position;
        old = transform.position;
        spriteRenderer = GetComponent<SpriteRenderer>();
        // Detaches from the spawning object so later movement of that object doesn't carry the
        // bullet.
        transform.parent = null;
        hitted = new List<Collider2D>();
        v = rb.velocity;
    }

    void Update()
    {
        if (GameManager.singleton.isPaused)
        {
            return;
        }
        life -= Time.deltaTime;
        // Destroys the bullet once life runs out or once it is more than 10 units from where Start
        // ran.
        if (life <= 0 || (transform.position - start).magnitude > 10f)
        {
            Destroy(gameObject);
            return;
        }
        // Sweeps the segment from old to the current position with layer mask 512; on the first
        // frame old equals the position, so the ray has zero length.
        RaycastHit2D[] hits = Physics2D.RaycastAll(old, (Vector2)transform.position - old, ((Vector2)transform.position - old).magnitude, 512);
        for (int i = 0; i < hits.Length; i++)
        {
            if (hits[i].collider.CompareTag("Zombie") && !hitted.Contains(hits[i].collider) && maxHit > 0)
            {
                Zombie z = hits[i].collider.GetComponent<Zombie>();
                // Every zombie the ray meets is woken and pushed 300 along the shot, even one
                // whose hp is already zero; only live ones take damage below.
                z.enabled = true;
                z.rb.simulated = true;
                z.wake = 0;
                z.rb.AddForce(v.normalized * 300f);
                if (z.hp > 0)
                {
                    maxHit--;
                    hitted.Add(hits[i].collider);
                    last = hits[i].point;
                    z.hp -= hurt;

                    // Random.Range with ints excludes the upper bound, so this sets one of _Blood1
                    // to _Blood3 on the body and, on a coin flip, on each hand.
                    z.spriteRenderer.material.SetFloat("_Blood" + Random.Range(1, 4).ToString(), 1f);
                    if (Random.Range(0, 2) == 0)
                    {
                        z.hand[0].material.SetFloat("_Blood" + Random.Range(1, 4).ToString(), 1f);
                    }
                    if (Random.Range(0, 2) == 0)
                    {
                        z.hand[1].material.SetFloat("_Blood" + Random.Range(1, 4).ToString(), 1f);
                    }
                    // One type-true drop flies back against the shot, a second has even odds to
                    // fly along it, then 1 to 4 type-false drops each go forward or back; y is a
                    // landing height within 0.3 of the zombie's y.
                    Blood b = Instantiate(GameManager.singleton.blood, new Vector3(hits[i].point.x, hits[i].point.y), Quaternion.Euler(Vector3.zero)).GetComponent<Blood>();
                    b.type = true;
                    b.y = hits[i].collider.transform.position.y + Random.Range(-0.3f, 0.3f);
                    b.vy = -v.normalized.y * Random.Range(0.5f, 1.5f);
                    b.vx = -v.normalized.x * Random.Range(0.5f, 1.5f);
                    if (Random.Range(0, 2) == 0)
                    {
                        b = Instantiate(GameManager.singleton.blood, new Vector3(hits[i].point.x, hits[i].point.y), Quaternion.Euler(Vector3.zero)).GetComponent<Blood>();
                        b.type = true;
                        b.y = hits[i].collider.transform.position.y + Random.Range(-0.3f, 0.3f);
                        b.vy = v.normalized.y * Random.Range(0f, 1.5f);
                        b.vx = v.normalized.x * Random.Range(0f, 1.5f);
                    }
                    int r = Random.Range(1, 5);
                    for (int j = 0; j < r; j++)
                    {
                        b = Instantiate(GameManager.singleton.blood, new Vector3(hits[i].point.x, hits[i].point.y), Quaternion.Euler(Vector3.zero)).GetComponent<Blood>();
                        b.type = false;
                        b.y = hits[i].collider.transform.position.y + Random.Range(-0.3f, 0.3f);
                        // pn is +1 or -1.
                        int pn = 1 - Random.Range(0, 2) * 2;
                        b.vy = pn * v.normalized.y * Random.Range(1f, 2f);
                        b.vx = pn * v.normalized.x * Random.Range(1f, 2f);
                    }
                    // A kill gives the shooter a kill and 100 score; type 1 zombies go through
                    // their own Boom, others are replaced by a body and a falling head.
                    if (z.hp <= 0)
                    {
                        GameManager.singleton.kill[playerID]++;
                        GameManager.singleton.score += 100;
                        if (z.type == 1)
                        {
                            z.Boom(playerID);
                        }
                        else
                        {
                            z.spriteRenderer.material.SetFloat("_Blood" + Random.Range(1, 4).ToString(), 1f);
                            if (Random.Range(0, 2) == 0)
                            {
                                z.hand[0].material.SetFloat("_Blood" + Random.Range(1, 4).ToString(), 1f);
                            }
                            if (Random.Range(0, 2) == 0)
                            {
                                z.hand[1].material.SetFloat("_Blood" + Random.Range(1, 4).ToString(), 1f);
                            }
                            // Destroy takes effect at the end of the frame, so z.transform is
                            // still valid as the parent for the body and head spawned next.
                            Destroy(z.gameObject);
                            Body body = Instantiate(GameManager.singleton.body, z.transform).GetComponent<Body>();
                            body.isLeft = v.normalized.x < 0;
                            body.spriteRenderer.material = z.spriteRenderer.material;
                            Drop d = Instantiate(GameManager.singleton.drop, z.transform).GetComponent<Drop>();
                            d.isHead = true;
                            // The head starts 0.6565 above the zombie's origin and lands back at
                            // the zombie's y; Drop.Start detaches it.
                            d.transform.localPosition = new Vector3(0f, 0.6565f);
                            d.transform.localEulerAngles = Vector3.zero;
                            d.y = z.transform.position.y;
                            d.vy = 1f + v.normalized.y;
                            d.vx = v.normalized.x * 2f;
                            d.ve = Random.Range(-3f, 3f) * 100f;
                            SpriteRenderer sr = d.GetComponent<SpriteRenderer>();
                            sr.sprite = GameManager.singleton.zombieHead;
                            sr.material = z.spriteRenderer.material;
                            // zombieShout is a shared cooldown: a shout plays only when it is at
                            // or below zero, and is then set to 0.3 to 0.8.
                            if (GameManager.singleton.zombieShout <= 0)
                            {
                                GameManager.singleton.audioSource.PlayOneShot(GameManager.singleton.hit[7]);
                                GameManager.singleton.zombieShout = Random.Range(0.3f, 0.8f);
                            }
                        }
                    }
                    else
                    {
                        // A non-lethal hit always plays hit[0] or hit[1] and, cooldown permitting,
                        // also hit[2] or hit[3].
                        GameManager.singleton.audioSource.PlayOneShot(GameManager.singleton.hit[Random.Range(0, 2)]);
                        if (GameManager.singleton.zombieShout <= 0)
                        {
                            GameManager.singleton.audioSource.PlayOneShot(GameManager.singleton.hit[Random.Range(2, 4)]);
                            GameManager.singleton.zombieShout = Random.Range(0.3f, 0.8f);
                        }
                    }
                }
            }
        }
        // The rb check makes this run once: after Destroy(rb) the component compares equal to
        // null.
        if (maxHit <= 0 && rb != null)
        {
            Destroy(rb);
            life = 0.05f;
            spriteRenderer.enabled = false;
            // Puts the bullet at the last zombie it hit rather than where the frame's movement
            // left it.
            transform.position = last;
        }
        // Must come after the ray so the next frame's sweep starts where this one ended.
        old = transform.position;
    }

    private void OnCollisionEnter2D(Collision2D collision)
    {
        // A collider whose parent is tagged Drum passes this bullet's hurt to that Drum.
        if (collision.transform.parent != null && collision.transform.parent.CompareTag("Drum"))
        {
            collision.transform.parent.GetComponent<Drum>().Hit(hurt);
        }
        // Any collision stops the bullet as running out of hits does, but without moving it; the
        // rb check keeps later collisions from repeating this.
        if (rb != null)
        {
            Destroy(rb);
            life = 0.05f;
            spriteRenderer.enabled = false;
        }
    }
}
