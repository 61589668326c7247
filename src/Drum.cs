/*
 * Explodes a barrel once its HP runs out or after ten fixed steps while enabled. Hit lowers HP,
 * FixedUpdate counts down boomTime, and both end in Boom. Boom kills zombies within 1.5 units and
 * spawns gore as Bullet does. It hits at most one player within 1 unit and enables nearby drums so
 * their own countdowns start a chain. It then destroys this drum and sets its AStar cell.
 */
using UnityEngine;

public class Drum : MonoBehaviour
{
    /// <summary>
    /// Health; Hit lowers it, and at 0 or below the drum explodes.
    /// </summary>
    public int HP = 10;
    /// <summary>
    /// Fixed steps left before the drum explodes on its own.
    /// </summary>
    private int boomTime = 10;
    /// <summary>
    /// Index into GameManager.singleton.kill credited for kills by this explosion.
    /// </summary>
    public int playerID;
    // Set by the first Boom, so further hits or steps before the end-of-frame destroy do nothing.
    private bool isBoom;

    public void Hit(int i)
    {
        HP -= i;
        if (HP <= 0)
        {
            Boom();
        }
    }

    private void FixedUpdate()
    {
        // FixedUpdate runs only while the component is enabled, so a drum enabled by another's
        // Boom explodes ten physics steps later.
        boomTime--;
        if (boomTime <= 0)
        {
            Boom();
        }
    }

    private void Boom()
    {
        if (isBoom)
        {
            return;
        }
        isBoom = true;
        GameManager.singleton.Shout(transform.position, 6f);
        // Gathers colliders within 1.5 units on layer mask 2688.
        Collider2D[] cs = Physics2D.OverlapCircleAll(transform.position, 1.5f, 2688);
        Instantiate(GameManager.singleton.boomLit, transform.position, Quaternion.Euler(Vector3.zero));
        bool hitplayer = false;
        for (int i = 0; i < cs.Length; i++)
        {
            if (cs[i].CompareTag("Zombie"))
            {
                Zombie z = cs[i].GetComponent<Zombie>();
                // Zombies already at zero hp are skipped, so each is credited once, for 50 score.
                if (z.hp > 0)
                {
                    GameManager.singleton.kill[playerID]++;
                    GameManager.singleton.score += 50;
                    z.hp = 0;
                    // Type 1 zombies go through their own Boom; others get three random _Blood
                    // parameters, blood drops, a body and a head, all directed away from the drum
                    // centre.
                    if (z.type == 1)
                    {
                        z.Boom(playerID);
                    }
                    else
                    {
                        z.spriteRenderer.material.SetFloat("_Blood" + Random.Range(1, 4).ToString(), 1f);
                        z.spriteRenderer.material.SetFloat("_Blood" + Random.Range(1, 4).ToString(), 1f);
                        z.spriteRenderer.material.SetFloat("_Blood" + Random.Range(1, 4).ToString(), 1f);
                        // Type-true drops start 0.5 above the zombie and land within 0.3 of its y.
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
                        // z.transform stays valid as a parent below because Destroy is deferred to
                        // the end of the frame.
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
                // hitplayer limits the explosion to one Player.Hit, and only within 1 unit,
                // tighter than the 1.5 overlap radius.
                if ((cs[i].transform.position - transform.position).magnitude < 1)
                {
                    hitplayer = true;
                    cs[i].GetComponent<Player>().Hit();
                }
            }
            else if (cs[i].transform.parent != null && cs[i].transform.parent.CompareTag("Drum"))
            {
                // Enabling a neighbour drum starts its countdown, not an immediate blast; if this
                // drum's own child collider is among these, isBoom already blocks a second run.
                cs[i].transform.parent.GetComponent<Drum>().enabled = true;
            }
        }
        Destroy(gameObject);
        // The transform is still valid after Destroy this frame; the position is doubled and
        // floored, so (3.7, -1.2) sets cell (7, -3) to false.
        AStar.SetWall(Mathf.FloorToInt(transform.position.x * 2f), Mathf.FloorToInt(transform.position.y * 2f), false);
    }
}
