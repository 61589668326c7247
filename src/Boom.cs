using UnityEngine;

/// <summary>
/// Thrown grenade: it flies along direction in an arc, lies on a fuse as a lure for the zombies
/// around it, then blows up like a drum.
/// </summary>
public class Boom : MonoBehaviour
{
    public Vector2 direction;
    public int playerID;
    /// <summary>
    /// Point on the ground under the grenade; height is how far above it the grenade flies.
    /// </summary>
    protected Vector2 ground;
    protected float height;
    protected float vh;
    /// <summary>
    /// Seconds left on the fuse; it only runs once the grenade lies on the ground.
    /// </summary>
    protected float time;
    private SpriteRenderer spriteRenderer;

    protected virtual void Start()
    {
        Throw();
    }

    /// <summary>
    /// Starts the throw from where the grenade is, half a unit above the ground line under the
    /// thrower.
    /// </summary>
    protected void Throw()
    {
        ground = (Vector2)transform.position - Vector2.up * 0.5f;
        height = 0.5f;
        vh = 3f;
        time = 1.8f;
        spriteRenderer = GetComponent<SpriteRenderer>();
        // Lower ground positions draw in front; sorting order scales by -32 per unit of y.
        spriteRenderer.sortingOrder = (int)(ground.y * -32f);
    }

    protected virtual void Update()
    {
        if (GameManager.singleton.isPaused)
        {
            return;
        }
        if (height > 0)
        {
            // About 0.75 s in the air at 4 units per second, so it lands about 3 units away; with
            // no direction it drops at the thrower's feet.
            ground += direction * 4f * Time.deltaTime;
            height += vh * Time.deltaTime;
            vh -= Time.deltaTime * 9.8f;
            if (height < 0)
            {
                height = 0;
            }
            transform.position = ground + Vector2.up * height;
            spriteRenderer.sortingOrder = (int)(ground.y * -32f);
            return;
        }
        // While it lies there, zombies within 5 units go for it instead of the player; layer 9
        // (512) holds the zombies.
        Collider2D[] cs = Physics2D.OverlapCircleAll(transform.position, 5f, 512);
        for (int i = 0; i < cs.Length; i++)
        {
            if (cs[i].CompareTag("Zombie"))
            {
                cs[i].GetComponent<Zombie>().boom = this;
            }
        }
        time -= Time.deltaTime;
        if (time <= 0)
        {
            Blast();
        }
    }

    /// <summary>
    /// Same blast as Drum.Boom, with the kills credited to playerID, plus the sound and a camera
    /// shake.
    /// </summary>
    protected void Blast()
    {
        GameManager.singleton.Shout(transform.position, 6f);
        // Layer mask 2688 selects the layers hit by the blast within 1.5 units.
        Collider2D[] cs = Physics2D.OverlapCircleAll(transform.position, 1.5f, 2688);
        Instantiate(GameManager.singleton.boomLit, transform.position, Quaternion.Euler(Vector3.zero));
        GameManager.singleton.audioSource.PlayOneShot(GameManager.singleton.explod[Random.Range(0, GameManager.singleton.explod.Length)]);
        GameManager.singleton.cameraShake = new Vector3(Random.Range(-1f, 1f), Random.Range(-1f, 1f)).normalized * 0.2f;
        bool hitplayer = false;
        for (int i = 0; i < cs.Length; i++)
        {
            if (cs[i].CompareTag("Zombie"))
            {
                Zombie z = cs[i].GetComponent<Zombie>();
                // Zombies already dead are skipped so a kill is not credited twice.
                if (z.hp > 0)
                {
                    GameManager.singleton.kill[playerID]++;
                    GameManager.singleton.score += 50;
                    z.hp = 0;
                    if (z.type == 1)
                    {
                        z.Boom(playerID);
                    }
                    else
                    {
                        z.spriteRenderer.material.SetFloat("_Blood" + Random.Range(1, 4).ToString(), 1f);
                        z.spriteRenderer.material.SetFloat("_Blood" + Random.Range(1, 4).ToString(), 1f);
                        z.spriteRenderer.material.SetFloat("_Blood" + Random.Range(1, 4).ToString(), 1f);
                        Blood b = Instantiate(GameManager.singleton.blood, new Vector3(cs[i].transform.position.x, cs[i].transform.position.y + 0.5f), Quaternion.Euler(Vector3.zero)).GetComponent<Blood>();
                        b.type = true;
                        b.y = cs[i].transform.position.y + Random.Range(-0.3f, 0.3f);
                        b.vy = (cs[i].transform.position - transform.position).normalized.y * Random.Range(1f, 1.5f);
                        b.vx = (cs[i].transform.position - transform.position).normalized.x * Random.Range(1f, 1.5f);
                        b = Instantiate(GameManager.singleton.blood, new Vector3(cs[i].transform.position.x, cs[i].transform.position.y + 0.5f), Quaternion.Euler(Vector3.zero)).GetComponent<Blood>();
                        b.type = true;
                        b.y = cs[i].transform.position.y + Random.Range(-0.3f, 0.3f);
                        b.vy = (cs[i].transform.position - transform.position).normalized.y * Random.Range(0f, 1f);
                        b.vx = (cs[i].transform.position - transform.position).normalized.x * Random.Range(0f, 1f);
                        int r = Random.Range(1, 5);
                        for (int j = 0; j < r; j++)
                        {
                            b = Instantiate(GameManager.singleton.blood, new Vector3(cs[i].transform.position.x, cs[i].transform.position.y), Quaternion.Euler(Vector3.zero)).GetComponent<Blood>();
                            b.type = false;
                            b.y = cs[i].transform.position.y + Random.Range(-0.3f, 0.3f);
                            int pn = 1 - Random.Range(0, 2) * 2;
                            b.vy = pn * (cs[i].transform.position - transform.position).normalized.y * Random.Range(1f, 2f);
                            b.vx = pn * (cs[i].transform.position - transform.position).normalized.x * Random.Range(1f, 2f);
                        }
                        Destroy(z.gameObject);
                        Body body = Instantiate(GameManager.singleton.body, z.transform).GetComponent<Body>();
                        body.isLeft = (cs[i].transform.position - transform.position).normalized.x < 0;
                        body.spriteRenderer.material = z.spriteRenderer.material;
                        Drop d = Instantiate(GameManager.singleton.drop, z.transform).GetComponent<Drop>();
                        d.isHead = true;
                        d.transform.localPosition = new Vector3(0f, 0.6565f);
                        d.transform.localEulerAngles = Vector3.zero;
                        d.y = z.transform.position.y;
                        d.vy = 1f + (cs[i].transform.position - transform.position).normalized.y;
                        d.vx = (cs[i].transform.position - transform.position).normalized.x * 2f;
                        d.ve = Random.Range(-3f, 3f) * 100f;
                        SpriteRenderer sr = d.GetComponent<SpriteRenderer>();
                        sr.sprite = GameManager.singleton.zombieHead;
                        sr.material = z.spriteRenderer.material;
                    }
                }
            }
            else if (cs[i].CompareTag("Player") && !hitplayer)
            {
                if ((cs[i].transform.position - transform.position).magnitude < 1)
                {
                    hitplayer = true;
                    cs[i].GetComponent<Player>().Hit();
                }
            }
            else if (cs[i].transform.parent != null && cs[i].transform.parent.CompareTag("Drum"))
            {
                // Enabling a drum starts its FixedUpdate countdown rather than exploding it here.
                cs[i].transform.parent.GetComponent<Drum>().enabled = true;
            }
        }
        Destroy(gameObject);
    }
}
