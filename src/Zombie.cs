/*
 * Runs one zombie enemy each physics step. New rolls its variant and state. FixedUpdate then runs
 * a chain-explosion countdown, honours pause and a wake delay, keeps the zombie parented to the
 * 100-unit ground chunk it stands in, and picks a target: a Boom object or the player. Attack aims
 * and swings both arms at that target, and for the exploding variant calls Boom when close. A path
 * direction from AStar is refreshed every 10 steps or on entering a new half-unit cell, and Move
 * steers along it by probing 16 directions. Boom kills nearby zombies, hits the player, switches
 * on drums and destroys itself; exploding zombies it catches arm their own boomTime, so explosions
 * chain.
 */
using System;
using UnityEngine;

public class Zombie : MonoBehaviour
{
    /// <summary>
    /// Boom treats a zombie with hp above 0 as alive and zeroes hp before anything else, so the
    /// same zombie is not killed or credited twice.
    /// </summary>
    public int hp = 10;
    public SpriteRenderer spriteRenderer;
    public Rigidbody2D rb;
    public float speed;
    /// <summary>
    /// Per-direction scores, rebuilt from scratch on every Move call; index i matches towards[i].
    /// </summary>
    public float[] weight;
    public Vector3 direction;
    public float[] splitMove;
    /// <summary>
    /// Sixteen unit vectors 22.5 degrees apart, built in New; Move probes and chooses among them,
    /// so New must run before the first Move.
    /// </summary>
    private Vector2[] towards;
    /// <summary>
    /// Chunk coordinates (position divided by 100, floored) of the last reparent; z is a flag that
    /// forces a fresh lookup.
    /// </summary>
    private Vector3Int old;
    /// <summary>
    /// 1 for a quarter of zombies: they run faster, ignore boom as a target and start with extra
    /// blood.
    /// </summary>
    private int attractType;
    /// <summary>
    /// Number of fixed steps the zombie idles before acting, 0 to 39 from New.
    /// </summary>
    public int wake;
    private ChunkManager chunkManager;
    public SpriteRenderer[] hand;
    /// <summary>
    /// When set, zombies with attractType 0 head for it instead of the player, and exploding
    /// zombies detonate on contact only while it is null.
    /// </summary>
    public Boom boom;
    public int type;
    public Animator anim;

    /// <summary>
    /// Chain-explosion countdown in fixed steps; -1 means not armed, and Boom sets it to 10 on
    /// exploding zombies it catches.
    /// </summary>
    public int boomTime = -1;

    /// <summary>
    /// Kills from this blast go to playerID's kill counter. Own hp is zeroed before the scan, so if
    /// its own collider is caught it fails the hp check and is not counted.
    /// </summary>
    public void Boom(int playerID)
    {
        GameManager.singleton.Shout(transform.position, 6);
        Collider2D[] b = Physics2D.OverlapCircleAll(transform.position, 1.5F, 2688);
        hp = 0;
        Instantiate(GameManager.singleton.boomLit, transform.position, Quaternion.Euler(Vector3.zero));
        // Sixteen drops spread evenly around a ring, i/16 of a full turn each, e.g. i = 4 gives
        // (0, 1), with speeds scaled by 1 to 1.5.
        for (int i = 0; i < 16; i++)
        {
            Blood blood = Instantiate(GameManager.singleton.blood, new Vector3(transform.position.x, transform.position.y + UnityEngine.Random.Range(0.2F, 0.8F)), Quaternion.Euler(Vector3.zero)).GetComponent<Blood>();
            Vector2 v = new Vector2(Mathf.Cos(Mathf.PI * 2 * (i / 16F)), Mathf.Sin(Mathf.PI * 2 * (i / 16F)));
            blood.type = true;
            blood.y = transform.position.y + UnityEngine.Random.Range(-0.3F, 0.3F);
            blood.vy = v.y * UnityEngine.Random.Range(1F, 1.5F);
            blood.vx = v.x * UnityEngine.Random.Range(1F, 1.5F);
        }
        // The head is spawned as a child so the local offset puts it at the head, then unparented
        // so it outlives this object's Destroy.
        Drop drop = Instantiate(GameManager.singleton.drop, transform).GetComponent<Drop>();
        drop.isHead = true;
        drop.transform.localPosition = new Vector3(0, 0.6565F);
        drop.transform.localEulerAngles = Vector3.zero;
        drop.transform.parent = null;
        drop.y = transform.position.y;
        drop.vy = 5;
        drop.vx = UnityEngine.Random.Range(-1F, 1F);
        drop.ve = UnityEngine.Random.Range(-3F, 3F) * 100;
        SpriteRenderer s = drop.GetComponent<SpriteRenderer>();
        s.sprite = GameManager.singleton.zombie2Head;
        s.material = GameManager.singleton.defaltMaterial;
        bool hitplayer = false;
        for (int i = 0; i < b.Length; i++)
        {
            if (b[i].CompareTag("Zombie"))
            {
                Zombie zombie = b[i].GetComponent<Zombie>();
                // hp above 0 skips zombies already killed this frame, including ones whose Destroy
                // has not yet taken effect.
                if (zombie.hp > 0)
                {
                    GameManager.singleton.kill[playerID]++;
                    GameManager.singleton.score += 50;
                    zombie.hp = 0;
                    // An exploding zombie is not gibbed here; it stays as an object and blows up
                    // 10 fixed steps later through FixedUpdate, which chains the blast.
                    if (zombie.type == 1)
                    {
                        zombie.boomTime = 10;
                        continue;
                    }
                    // Range(1, 4) yields 1, 2 or 3, so up to three of the _Blood1 to _Blood3
                    // channels are switched on, possibly the same one twice.
                    zombie.spriteRenderer.material.SetFloat("_Blood" + UnityEngine.Random.Range(1, 4).ToString(), 1F);
                    zombie.spriteRenderer.material.SetFloat("_Blood" + UnityEngine.Random.Range(1, 4).ToString(), 1F);
                    zombie.spriteRenderer.material.SetFloat("_Blood" + UnityEngine.Random.Range(1, 4).ToString(), 1F);
                    Blood blood1 = Instantiate(GameManager.singleton.blood, new Vector3(b[i].transform.position.x, b[i].transform.position.y + 0.5F), Quaternion.Euler(Vector3.zero)).GetComponent<Blood>();
                    blood1.type = true;
                    blood1.y = b[i].transform.position.y + UnityEngine.Random.Range(-0.3F, 0.3F);
                    blood1.vy = (b[i].transform.position - transform.position).normalized.y * UnityEngine.Random.Range(1F, 1.5F);
                    blood1.vx = (b[i].transform.position - transform.position).normalized.x * UnityEngine.Random.Range(1F, 1.5F);
                    Blood blood2 = Instantiate(GameManager.singleton.blood, new Vector3(b[i].transform.position.x, b[i].transform.position.y + 0.5F), Quaternion.Euler(Vector3.zero)).GetComponent<Blood>();
                    blood2.type = true;
                    blood2.y = b[i].transform.position.y + UnityEngine.Random.Range(-0.3F, 0.3F);
                    blood2.vy = (b[i].transform.position - transform.position).normalized.y * UnityEngine.Random.Range(0F, 1F);
                    blood2.vx = (b[i].transform.position - transform.position).normalized.x * UnityEngine.Random.Range(0F, 1F);
                    // u is 1 to 4 extra floor drops.
                    int u = UnityEngine.Random.Range(1, 5);
                    for (int j = 0; j < u; j++)
                    {
                        Blood blood22 = Instantiate(GameManager.singleton.blood, new Vector3(b[i].transform.position.x, b[i].transform.position.y), Quaternion.Euler(Vector3.zero)).GetComponent<Blood>();
                        blood22.type = false;
                        blood22.y = b[i].transform.position.y + UnityEngine.Random.Range(-0.3F, 0.3F);
                        // pn is +1 or -1, so the drops spray either away from or back toward the
                        // blast.
                        int pn = 1 - UnityEngine.Random.Range(0, 2) * 2;
                        blood22.vy = pn * (b[i].transform.position - transform.position).normalized.y * UnityEngine.Random.Range(1F, 2F);
                        blood22.vx = pn * (b[i].transform.position - transform.position).normalized.x * UnityEngine.Random.Range(1F, 2F);
                    }
                    // Destroy takes effect at the end of the frame, so zombie.transform stays
                    // usable for the body and head spawned below.
                    Destroy(zombie.gameObject);
                    Body body = Instantiate(GameManager.singleton.body, zombie.transform).GetComponent<Body>();
                    body.isLeft = (b[i].transform.position - transform.position).normalized.x < 0;
                    body.spriteRenderer.material = zombie.spriteRenderer.material;
                    Drop drop2 = Instantiate(GameManager.singleton.drop, zombie.transform).GetComponent<Drop>();
                    drop2.isHead = true;
                    drop2.transform.localPosition = new Vector3(0, 0.6565F);
                    drop2.transform.localEulerAngles = Vector3.zero;
                    drop2.y = zombie.transform.position.y;
                    // The head flies away from the blast: vx is twice the x of the unit direction,
                    // and vy gets an upward bias of 1.
                    drop2.vy = 1 + (b[i].transform.position - transform.position).normalized.y;
                    drop2.vx = (b[i].transform.position - transform.position).normalized.x * 2;
                    drop2.ve = UnityEngine.Random.Range(-3F, 3F) * 100;
                    SpriteRenderer s2 = drop2.GetComponent<SpriteRenderer>();
                    s2.sprite = GameManager.singleton.zombieHead;
                    s2.material = zombie.spriteRenderer.material;
                }
                continue;
            }
            // Only the first Player collider found within 1 unit is hit, although the overlap
            // reaches 1.5.
            if (!hitplayer && b[i].CompareTag("Player"))
            {
                if ((b[i].transform.position - transform.position).magnitude < 1)
                {
                    hitplayer = true;
                    b[i].GetComponent<Player>().Hit();
                }
                continue;
            }
            // Any other caught collider whose parent is tagged Drum switches that Drum component
            // on.
            if (b[i].transform.parent != null && b[i].transform.parent.CompareTag("Drum"))
            {
                b[i].transform.parent.GetComponent<Drum>().enabled = true;
            }
        }
        Destroy(gameObject);
    }

    /// <summary>
    /// Randomizes a zombie on spawn and builds towards and weight, so it must run before
    /// FixedUpdate acts. Rolls: attractType 1 at 1 in 4, type 1 at 1 in 8, blood marks on body or
    /// hands, facing and starting arm angle.
    /// </summary>
    public void New()
    {
        if (UnityEngine.Random.Range(0, 4) == 0)
        {
            attractType = 1;
        }
        else
        {
            attractType = 0;
        }
        type = 0;
        // The exploding variant swaps in its own animator and material, and the body blood marks
        // below are skipped for it.
        if (UnityEngine.Random.Range(0, 8) == 0)
        {
            type = 1;
            anim.runtimeAnimatorController = GameManager.singleton.zombie2anim;
            spriteRenderer.material = GameManager.singleton.zombie2mat;
        }
        spriteRenderer.flipX = UnityEngine.Random.Range(0, 2) == 0;
        if (UnityEngine.Random.Range(0, 4) == 0 && type != 1)
        {
            spriteRenderer.material.SetFloat("_Blood" + UnityEngine.Random.Range(1, 4).ToString(), 1F);
        }
        if (attractType == 1 && type != 1)
        {
            spriteRenderer.material.SetFloat("_Blood" + UnityEngine.Random.Range(1, 4).ToString(), 1F);
        }
        if (UnityEngine.Random.Range(0, 5) == 0)
        {
            hand[0].material.SetFloat("_Blood" + UnityEngine.Random.Range(1, 4).ToString(), 1F);
        }
        if (UnityEngine.Random.Range(0, 5) == 0)
        {
            hand[1].material.SetFloat("_Blood" + UnityEngine.Random.Range(1, 4).ToString(), 1F);
        }
        weight = new float[16];
        towards = new Vector2[16];
        for (int i = 0; i < 16; i++)
        {
            towards[i] = new Vector2(Mathf.Cos(Mathf.PI * 2 * (i / 16F)), Mathf.Sin(Mathf.PI * 2 * (i / 16F)));
        }
        // A nonzero z forces the chunk lookup on the first awake step, because the chunk check in
        // FixedUpdate also triggers whenever old.z != 0.
        old = new Vector3Int(0, 0, 114514);
        // Attack resets speed on each active step before Move uses it, so here it chiefly sets the
        // animator rate: 0.5 for 30, 1.5 for 50.
        speed = 30 + 20 * attractType;
        wake = UnityEngine.Random.Range(0, 40);
        anim.SetFloat("speed", 0.5F + (speed - 30) / 20);
        // Both arm pivots share one random angle; every later update copies hand[0]'s pivot onto
        // hand[1].
        hand[0].transform.parent.localEulerAngles = new Vector3(0, 0, UnityEngine.Random.Range(0, 360));
        hand[1].transform.parent.localEulerAngles = hand[0].transform.parent.localEulerAngles;
    }

    private int playerID;

    private void FixedUpdate()
    {
        // The countdown runs before the pause and wake checks, so an armed zombie still explodes
        // while paused or asleep.
        if (boomTime > 0 && type == 1)
        {
            boomTime--;
            if (boomTime <= 0)
            {
                Boom(playerID);
                return;
            }
        }
        if (GameManager.singleton.isPaused)
        {
            return;
        }
        if (wake > 0)
        {
            wake--;
            return;
        }
        if (type == 1)
        {
            if (diCold > 0)
            {
                diCold -= Time.deltaTime;
            }
            // d is the player distance less 0.8, floored to 0.1 within 0.9, and sets the blink
            // cycle length.
            float d = (GameManager.singleton.player[playerID].transform.position - transform.position).magnitude;
            if (d < 0.9F)
            {
                d = 0.1F;
            }
            else
            {
                d -= 0.8F;
            }
            // A cycle lasts d*20 steps, off for the first half and lit for the second. Example:
            // player 2.8 away gives d = 2.0, so steps 1 to 19 are off, 20 to 39 lit, and 40
            // restarts. On the reset step the material keeps its last value.
            t2Light++;
            if (t2Light >= d * 20)
            {
                t2Light = 0;
            }
            else if (t2Light >= d * 10)
            {
                spriteRenderer.material.SetFloat("_Value", 4);
                // diCold (0.1 s, since Time.deltaTime inside FixedUpdate is the fixed step) and
                // isLight limit the beep to once per lit phase.
                if (diCold <= 0 && !isLight)
                {
                    diCold = 0.1F;
                    isLight = true;
                    // Volume falls off linearly: d = 2 gives 1/3, and d of 3 or more is silent.
                    float v = (3 - d) / 3;
                    if (v > 1)
                    {
                        v = 1;
                    }
                    else if (v < 0)
                    {
                        v = 0;
                    }
                    GameManager.singleton.audioSource.PlayOneShot(GameManager.singleton.di, v);
                }
            }
            else
            {
                spriteRenderer.material.SetFloat("_Value", 0);
                isLight = false;
            }
        }
        // Chunks are 100 units square. The zombie is reparented only when its floored x/100 or
        // y/100 changes, e.g. moving from x 99.5 to 100.2 switches chunk column 0 to 1.
        if (Mathf.FloorToInt(transform.position.x / 100) != old.x || Mathf.FloorToInt(transform.position.y / 100) != old.y || old.z != 0)
        {
            old = new Vector3Int(Mathf.FloorToInt(transform.position.x / 100), Mathf.FloorToInt(transform.position.y / 100), 0);
            transform.parent = GroundManager.singleton.FindChunk(Mathf.FloorToInt(transform.position.x / 100), Mathf.FloorToInt(transform.position.y / 100)).transform;
            chunkManager = transform.parent.GetComponent<ChunkManager>();
        }
        // A zombie whose chunk manager is disabled is removed instead of simulated.
        if (!chunkManager.enabled)
        {
            Destroy(gameObject);
            return;
        }
        Vector3 target;
        if (boom != null && attractType != 1)
        {
            target = boom.transform.position;
        }
        else
        {
            target = GameManager.singleton.player[playerID].transform.position;
        }
        Attack(target);
        // The path is recomputed when the 10-step wait runs out or the zombie enters a new
        // half-unit cell (position times 2, floored); otherwise the previous goDirection is
        // reused.
        if (wait <= 0 || Mathf.FloorToInt(transform.position.x * 2) != oldx || Mathf.FloorToInt(transform.position.y * 2) != oldy)
        {
            wait = 10;
            oldx = Mathf.FloorToInt(transform.position.x * 2);
            oldy = Mathf.FloorToInt(transform.position.y * 2);
            // Near the player the search is skipped: within 0.3 it stops, and within 0.5 it walks
            // straight at the player rather than at target.
            if ((GameManager.singleton.player[playerID].transform.position - transform.position).magnitude < 0.3F)
            {
                goDirection = Vector2.zero;
            }
            else if ((GameManager.singleton.player[playerID].transform.position - transform.position).magnitude < 0.5F)
            {
                goDirection = GameManager.singleton.player[playerID].transform.position - transform.position;
            }
            else
            {
                // The result is used as a waypoint; a zero vector is treated as no path, and the
                // zombie stands still.
                Vector2 goPos = AStar.Find(transform.position, target, 50);
                if (goPos != Vector2.zero)
                {
                    goDirection = ((Vector3)goPos - transform.position).normalized;
                }
                else
                {
                    goDirection = Vector2.zero;
                }
            }
        }
        else
        {
            wait--;
        }
        Move(goDirection);
    }

    private Vector2 goDirection;
    private int wait;
    private int oldx;
    private int oldy;

    /// <summary>
    /// True from the start of a swing until its velocity returns to zero.
    /// </summary>
    private bool isAttack = false;
    private float handV;
    /// <summary>
    /// Step counter within the blink cycle of the exploding variant.
    /// </summary>
    private int t2Light;
    private float diCold;
    private bool isLight;

    private float handTarget;
    /// <summary>
    /// Aims both arms and runs the swing. It also sets speed for Move (20 during the 100-step
    /// cooldown after a swing, otherwise 30 or 45) and may call Boom for the exploding variant.
    /// </summary>
    private void Attack(Vector3 target)
    {
        float handTime = 0.1F;
        if (handAWate > 0)
        {
            handAWate--;
            handTime = 0.5F;
            speed = 20;
        }
        else
        {
            speed = 30 + 15 * attractType;
        }
        var magnitude = (target - transform.position).magnitude;
        if (!isAttack)
        {
            // asin gives -90 to 90 degrees; for targets on the left it is mirrored with PI - asin,
            // giving the full direction angle, e.g. a target straight left gives 180.
            var asin = Mathf.Asin((target.y - transform.position.y) / magnitude);
            if (target.x - transform.position.x <= 0)
            {
                asin = Mathf.PI - asin;
            }

            handTarget = (asin) * Mathf.Rad2Deg;
        }

        if (type == 1 && boom == null && magnitude < 0.8F)
        {
            Boom(playerID);
            return;
        }
        if (magnitude < 5)
        {
            GameManager.singleton.zombieSay = 1;
        }
        // A swing starts within 0.5 once the cooldown is over, and once started it continues each
        // step until it ends, whatever the distance.
        if (magnitude < 0.5F || isAttack)
        {
            if (handAWate <= 0)
            {
                // The swing starts from the arm's current angle; hALeft picks the sweep sign,
                // positive when the target is on the left.
                if (!isAttack)
                {
                    isAttack = true;
                    if (target.x - transform.position.x >= 0)
                    {
                        hALeft = false;
                        handAV = 0;
                        handAP = 0;
                        handTarget = hand[0].transform.parent.localEulerAngles.z;
                    }
                    else
                    {
                        hALeft = true;
                        handAV = 0;
                        handAP = 0;
                        handTarget = hand[0].transform.parent.localEulerAngles.z;
                    }
                    hadAttack = false;
                }
                if (hALeft)
                {
                    // handAP is swing progress in half-turns (angle = handTarget + 180*handAP) and
                    // handAV its rate. With a 0.02 s step, handAV grows by 2 per step and handAP
                    // reaches 0.6 after five steps. The hit is then tested once and handAV falls
                    // by 2 per step, stopping near handAP 1.0 (about a 180 degree sweep), and a
                    // 100-step cooldown starts.
                    if (handAP < 0.5F)
                    {
                        handAV += Time.deltaTime * 100;
                    }
                    else
                    {
                        if (!hadAttack)
                        {
                            hadAttack = true;
                            // A single overlap above the body on mask 128; only the one collider
                            // returned is checked for the Player tag.
                            Collider2D coll = Physics2D.OverlapCircle(transform.position + Vector3.up * 0.5F, 0.5F, 128);
                            if (coll != null && coll.CompareTag("Player"))
                            {
                                hand[0].material.SetFloat("_Blood" + UnityEngine.Random.Range(1, 4).ToString(), 1F);
                                hand[1].material.SetFloat("_Blood" + UnityEngine.Random.Range(1, 4).ToString(), 1F);
                                coll.gameObject.GetComponent<Player>().Hit();
                            }
                        }
                        handAV -= Time.deltaTime * 100;
                        if (handAV <= 0)
                        {
                            isAttack = false;
                            handAWate = 100;
                            return;
                        }
                        else
                        {
                            handAP += Time.deltaTime * handAV;
                            hand[0].transform.parent.localEulerAngles = (handTarget + 180 * handAP) * Vector3.forward;
                            hand[1].transform.parent.localEulerAngles = hand[0].transform.parent.localEulerAngles;
                            return;
                        }
                    }
                }
                else
                {
                    // Mirror of the left swing, with negative progress and velocity.
                    if (handAP > -0.5F)
                    {
                        handAV -= Time.deltaTime * 100;
                    }
                    else
                    {
                        if (!hadAttack)
                        {
                            hadAttack = true;
                            Collider2D coll = Physics2D.OverlapCircle(transform.position + Vector3.up * 0.5F, 0.5F, 128);
                            if (coll != null && coll.CompareTag("Player"))
                            {
                                Player player = coll.gameObject.GetComponent<Player>();
                                // On this side the hit and the hand blood only happen while the
                                // player's invincible is 0 or less.
                                if (player.invincible <= 0)
                                {
                                    hand[0].material.SetFloat("_Blood" + UnityEngine.Random.Range(1, 4).ToString(), 1F);
                                    hand[1].material.SetFloat("_Blood" + UnityEngine.Random.Range(1, 4).ToString(), 1F);
                                    player.Hit();
                                }
                            }
                        }
                        handAV += Time.deltaTime * 100;
                        if (handAV >= 0)
                        {
                            isAttack = false;
                            handAWate = 100;
                            return;
                        }
                        else
                        {
                            handAP += Time.deltaTime * handAV;
                            hand[0].transform.parent.localEulerAngles = (handTarget + 180 * handAP) * Vector3.forward;
                            hand[1].transform.parent.localEulerAngles = hand[0].transform.parent.localEulerAngles;
                            return;
                        }
                    }
                }
                // Accelerating phase: advance and apply the arm angle, then skip the aiming code
                // below.
                handAP += Time.deltaTime * handAV;
                hand[0].transform.parent.localEulerAngles = (handTarget + 180 * handAP) * Vector3.forward;
                hand[1].transform.parent.localEulerAngles = hand[0].transform.parent.localEulerAngles;
                return;
            }
        }
        // Within 2 units the arms reach sideways: the offset is 90 at distance 0.5 and 45 at 1.25,
        // added for a target on the right and subtracted on the left. Outside a swing handTarget
        // is rebuilt each step, so the offset does not pile up.
        if (magnitude < 2)
        {
            if (target.x - transform.position.x >= 0)
            {
                handTarget += 90 * (2 - magnitude) / 1.5F;
            }
            else
            {
                handTarget -= 90 * (2 - magnitude) / 1.5F;
            }
        }
        // Eases toward handTarget over handTime: 0.1 s normally, 0.5 s during the cooldown.
        hand[0].transform.parent.localEulerAngles = Mathf.SmoothDampAngle(hand[0].transform.parent.localEulerAngles.z, handTarget, ref handV, handTime) * Vector3.forward;
        hand[1].transform.parent.localEulerAngles = hand[0].transform.parent.localEulerAngles;
    }
    private void Move(Vector2 direction)
    {
        if (direction == Vector2.zero)
        {
            anim.SetBool("Run", false);
            return;
        }
        direction = direction.normalized;
        for (int i = 0; i < 16; i++)
        {
            // Obstacles on mask 1 within 1 unit score distance minus 1, from -1 when touching to
            // near 0 at full range; a clear ray scores 0. A hit is recognised by a nonzero point.
            var raycast = Physics2D.Raycast(transform.position, towards[i], 1, 1);
            if (raycast.point != Vector2.zero)
            {
                weight[i] = (raycast.point - (Vector2)transform.position).magnitude - 1F;
            }
            else
            {
                weight[i] = 0;
            }
        }
        for (int i = 0; i < 16; i++)
        {
            // A second probe on mask 256 starts 0.15 out and reaches to 1 unit; the lower of the
            // two scores is kept.
            var raycast = Physics2D.Raycast((Vector2)transform.position + towards[i] * 0.15F, towards[i], 0.85F, 256);
            if (raycast.point != Vector2.zero)
            {
                var w = ((raycast.point - (Vector2)transform.position).magnitude- 1F)/1F;
                if (w < weight[i])
                {
                    weight[i] = w;
                }
            }

        }
        // Directions within 90 degrees of the wanted one gain their dot product, up to 1.
        for (int i = 0; i < 16; i++)
        {
            float d = Vector2.Dot(direction, towards[i]);
            if (d > 0)
            {
                weight[i] += d;
            }
        }
        // The highest score wins, with ties going to the lower index. Example: aiming along
        // towards[0] with a wall 0.4 away that way gives -0.6 + 1 = 0.4, while an open towards[1]
        // gives cos 22.5 = 0.92, so the zombie sidesteps.
        int max = 0;
        for (int i = 0; i < 16; i++)
        {
            if (weight[i] > weight[max])
            {
                max = i;
            }
        }
        direction = towards[max];
        if (direction != Vector2.zero)
        {
            // The sprite turns to face the move direction unless the direction is nearly vertical.
            rb.AddForce(direction * speed);
            anim.SetBool("Run", true);
            if (direction.x > 0.1F)
            {
                spriteRenderer.flipX = true;
            }
            else if (direction.x < -0.1F)
            {
                spriteRenderer.flipX = false;
            }
        }
        else
        {
            anim.SetBool("Run", false);
        }
    }

    /// <summary>
    /// Sweep direction of the current swing, fixed when it starts.
    /// </summary>
    bool hALeft;
    /// <summary>
    /// Makes the hit test run only once per swing.
    /// </summary>
    bool hadAttack;


    private float handAV;
    private float handAP;
    /// <summary>
    /// Cooldown in Attack calls after a swing, set to 100; arms move slower and speed drops to 20
    /// while it runs.
    /// </summary>
    private float handAWate;
}
