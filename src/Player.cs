/*
 * Runs one player character each physics step: it reads this player's input flags from
 * GameManager.singleton, pushes the rigidbody, steers the camera, spawns zombies just outside the
 * view, places drums, uses health pickups and starts the special attack. The drum, health and
 * special flags are cleared after FixedUpdate reads them, so a press is seen for at most one step.
 * Hit spends protect before HP and starts the Hitted screen effect, and at zero HP it starts Dead,
 * which slows time and zooms the camera in. The zombie counter is shared: Special sets it positive
 * for a fast spawn wave, and otherwise it counts down through negative values for a slow cycle.
 */
using UnityEngine;
using UnityEngine.Rendering;
using System.Collections;

public class Player : MonoBehaviour
{
    /// <summary>
    /// Index into the per-player arrays on GameManager.singleton (move, forward, drum, health,
    /// special, ready, kill).
    /// </summary>
    public int playerID;
    /// <summary>
    /// Healing never raises this above 6, and Hit lowers it only once protect is 0.
    /// </summary>
    public int HP = 6;
    public Camera cam;
    public Rigidbody2D rb;
    public SpriteRenderer sr;
    public Animator anim;
    public Gun gun;
    /// <summary>
    /// protect soaks up one hit per point before HP is touched; drum is how many drums this player
    /// can still place.
    /// </summary>
    public int protect, drum;
    /// <summary>
    /// When set, the next health press restores 2 HP and clears it; Special also reads it to choose
    /// its first dropped item.
    /// </summary>
    public bool hasXueBao;
    /// <summary>
    /// Counts down once per FixedUpdate; while it is above 0, Hit returns at once and the sprite
    /// blinks.
    /// </summary>
    public int invincible;
    public Volume volume;
    /// <summary>
    /// Counts moving steps; Shout is called on every 11th one (after 0 it climbs to 11, then
    /// resets).
    /// </summary>
    private int shout;
    private Vector3 camMove;
    private Vector3 camSpeed;
    public float speed;
    private bool drumWait;
    /// <summary>
    /// Above 0 it is the fast wave set by Special; at 0 or below it runs the slow spawn cycle down
    /// to -1600.
    /// </summary>
    private int zombie;
    /// <summary>
    /// Which half of the run cycle should trigger the next footstep sound.
    /// </summary>
    private bool nextWalk = true;
    /// <summary>
    /// Half the view size in world units, with the height fixed at 3; at 1920x1080, screenX =
    /// 1920/1080*3 ≈ 5.33.
    /// </summary>
    private float screenX, screenY;
    private int walkSound;
    public GameObject special;
    public Sprite dead, head;
    public bool isDead;
    public GameObject deadMenu;
    public AudioSource audioSource;

    private void Start()
    {
        screenY = 3f;
        screenX = (float)Screen.width / Screen.height * screenY;
    }

    private void FixedUpdate()
    {
        // A dead player does nothing here, so the animator stays frozen as Dead left it.
        if (isDead)
        {
            return;
        }

        if (GameManager.singleton.isPaused || isDead)
        {
            anim.enabled = false;
            return;
        }

        // Freezing the animator while paused stops the run cycle and so the footstep check below.
        anim.enabled = true;

        // Fast wave: the counter drops by one per step, and one spawn is tried at each residue 0,
        // 20, 40 and 60 of 80, on the right, left, top and bottom edges, one unit past the view.
        // That makes four tries per 80 steps.
        if (zombie > 0)
        {
            zombie--;

            if (zombie % 80 == 0)
            {
                Vector3 position = new Vector3(cam.transform.position.x + screenX + 1, cam.transform.position.y + Random.Range(-screenY, screenY));

                // Doubling and flooring gives the AStar half-unit cell; if that cell is a wall,
                // this spawn is skipped and not tried again.
                if (!AStar.IsWall(Mathf.FloorToInt(position.x * 2), Mathf.FloorToInt(position.y * 2)))
                {
                    Zombie zombie = Instantiate(GameManager.singleton.zombie, new Vector3(position.x, position.y), Quaternion.Euler(Vector3.zero)).GetComponent<Zombie>();
                    zombie.New();
                    zombie.enabled = true;
                }
            }

            else if (zombie % 80 == 20)
            {
                Vector3 position = new Vector3(cam.transform.position.x - screenX - 1, cam.transform.position.y + Random.Range(-screenY, screenY));

                if (!AStar.IsWall(Mathf.FloorToInt(position.x * 2), Mathf.FloorToInt(position.y * 2)))
                {
                    Zombie zombie = Instantiate(GameManager.singleton.zombie, new Vector3(position.x, position.y), Quaternion.Euler(Vector3.zero)).GetComponent<Zombie>();
                    zombie.New();
                    zombie.enabled = true;
                }
            }

            else if (zombie % 80 == 40)
            {
                Vector3 position = new Vector3(cam.transform.position.x + Random.Range(-screenX, screenX), cam.transform.position.y + screenY + 1);

                if (!AStar.IsWall(Mathf.FloorToInt(position.x * 2), Mathf.FloorToInt(position.y * 2)))
                {
                    Zombie zombie = Instantiate(GameManager.singleton.zombie, new Vector3(position.x, position.y), Quaternion.Euler(Vector3.zero)).GetComponent<Zombie>();
                    zombie.New();
                    zombie.enabled = true;
                }
            }

            else if (zombie % 80 == 60)
            {
                Vector3 position = new Vector3(cam.transform.position.x + Random.Range(-screenX, screenX), cam.transform.position.y - screenY - 1);

                if (!AStar.IsWall(Mathf.FloorToInt(position.x * 2), Mathf.FloorToInt(position.y * 2)))
                {
                    Zombie zombie = Instantiate(GameManager.singleton.zombie, new Vector3(position.x, position.y), Quaternion.Euler(Vector3.zero)).GetComponent<Zombie>();
                    zombie.New();
                    zombie.enabled = true;
                }
            }
        }

        else
        {
            // Slow cycle: -zombie is 0 or more here, and spawns happen at 0, 200, 400 and 600 mod
            // 800, so four per 800 steps. At -1600 the counter wraps to 0, which then spawns on
            // the right at once.
            zombie--;

            if (zombie <= -1600)
            {
                zombie = 0;
            }

            if (-zombie % 800 == 0)
            {
                Vector3 position = new Vector3(cam.transform.position.x + screenX + 1, cam.transform.position.y + Random.Range(-screenY, screenY));

                if (!AStar.IsWall(Mathf.FloorToInt(position.x * 2), Mathf.FloorToInt(position.y * 2)))
                {
                    Zombie zombie = Instantiate(GameManager.singleton.zombie, new Vector3(position.x, position.y), Quaternion.Euler(Vector3.zero)).GetComponent<Zombie>();
                    zombie.New();
                    zombie.enabled = true;
                }
            }

            else if (-zombie % 800 == 200)
            {
                Vector3 position = new Vector3(cam.transform.position.x - screenX - 1, cam.transform.position.y + Random.Range(-screenY, screenY));

                if (!AStar.IsWall(Mathf.FloorToInt(position.x * 2), Mathf.FloorToInt(position.y * 2)))
                {
                    Zombie zombie = Instantiate(GameManager.singleton.zombie, new Vector3(position.x, position.y), Quaternion.Euler(Vector3.zero)).GetComponent<Zombie>();
                    zombie.New();
                    zombie.enabled = true;
                }
            }

            else if (-zombie % 800 == 400)
            {
                Vector3 position = new Vector3(cam.transform.position.x + Random.Range(-screenX, screenX), cam.transform.position.y + screenY + 1);

                if (!AStar.IsWall(Mathf.FloorToInt(position.x * 2), Mathf.FloorToInt(position.y * 2)))
                {
                    Zombie zombie = Instantiate(GameManager.singleton.zombie, new Vector3(position.x, position.y), Quaternion.Euler(Vector3.zero)).GetComponent<Zombie>();
                    zombie.New();
                    zombie.enabled = true;
                }
            }

            else if (-zombie % 800 == 600)
            {
                Vector3 position = new Vector3(cam.transform.position.x + Random.Range(-screenX, screenX), cam.transform.position.y - screenY - 1);

                if (!AStar.IsWall(Mathf.FloorToInt(position.x * 2), Mathf.FloorToInt(position.y * 2)))
                {
                    Zombie zombie = Instantiate(GameManager.singleton.zombie, new Vector3(position.x, position.y), Quaternion.Euler(Vector3.zero)).GetComponent<Zombie>();
                    zombie.New();
                    zombie.enabled = true;
                }
            }
        }

        // The input vector times speed is applied as a force, not as a velocity.
        Move(GameManager.singleton.move[playerID] * speed);

        // Blink: invincible/5 changes every 5 steps; for example 99/5 = 19 is odd, so visible, and
        // 94/5 = 18 is even, so hidden.
        if (invincible > 0)
        {
            invincible--;

            if ((invincible / 5) % 2 == 0)
            {
                sr.enabled = false;
            }

            else
            {
                sr.enabled = true;
            }
        }

        else
        {
            sr.enabled = true;
        }

        // After a drum is placed, another needs a step where the drum flag is false, so one press
        // places one drum.
        if (drumWait && !GameManager.singleton.drum[playerID])
        {
            drumWait = false;
        }

        if (drum > 0 && GameManager.singleton.drum[playerID] && !drumWait)
        {
            // The target is half a unit ahead in the facing direction. The drum sits on that
            // cell's corner and the cell is marked as a wall, so later drums and spawns skip it.
            // For example (1.3, -0.2) gives cell (2, -1) and a drum at (1, -0.5).
            Vector2 position_ = (Vector2)transform.position + GameManager.singleton.forward[playerID] * 0.5f;

            if (!AStar.IsWall(Mathf.FloorToInt(position_.x * 2), Mathf.FloorToInt(position_.y * 2)))
            {
                Instantiate(GameManager.singleton.drumObj, new Vector3(Mathf.FloorToInt(position_.x * 2) / 2f, Mathf.FloorToInt(position_.y * 2) / 2f), Quaternion.Euler(Vector3.zero)).GetComponent<Drum>().playerID = playerID;
                AStar.SetWall(Mathf.FloorToInt(position_.x * 2), Mathf.FloorToInt(position_.y * 2), true);
                drum--;
                drumWait = true;
            }
        }

        if (GameManager.singleton.drum[playerID])
        {
            GameManager.singleton.drum[playerID] = false;
        }

        // The health flag is cleared below whether or not a pickup was held.
        if (hasXueBao && GameManager.singleton.health[playerID])
        {
            HP += 2;

            if (HP > 6)
            {
                HP = 6;
            }

            hasXueBao = false;
            StartCoroutine(Health());
        }

        if (GameManager.singleton.health[playerID])
        {
            GameManager.singleton.health[playerID] = false;
        }

        // The special needs the ready charge, a press, no special already showing, and a gun that
        // is neither reloading nor cooling down. It resets this player's kill count and raises the
        // shared target by 10 while target is below 50, which lengthens the next wave.
        if (GameManager.singleton.ready[playerID] && GameManager.singleton.special[playerID] && !special.activeSelf && !gun.isReloading && gun.cold <= 0)
        {
            GameManager.singleton.ready[playerID] = false;
            GameManager.singleton.kill[playerID] = 0;

            if (GameManager.singleton.target < 50)
            {
                GameManager.singleton.target += 10;
            }

            StartCoroutine(Special());
        }

        if (GameManager.singleton.special[playerID])
        {
            GameManager.singleton.special[playerID] = false;
        }

        // Footstep: a sound plays when the run loop's phase passes 0.375 (nextWalk true) or 0.875
        // (nextWalk false). Flipping nextWalk allows two steps per loop. walkSound goes up before
        // use, so clips play in the order 1, 2, 3, 0.
        AnimatorStateInfo stateInfo = anim.GetCurrentAnimatorStateInfo(0);

        if (stateInfo.IsName("Player_Run") &&
            (((stateInfo.normalizedTime % 1) >= 0.375 && nextWalk && (stateInfo.normalizedTime % 1) < 0.875) ||
            ((stateInfo.normalizedTime % 1) >= 0.875 && !nextWalk || (stateInfo.normalizedTime % 1) < 0.375 && !nextWalk)))
        {
            if (nextWalk)
            {
                nextWalk = false;
            }

            else
            {
                nextWalk = true;
            }

            walkSound++;

            if (walkSound >= 4)
            {
                walkSound = 0;
            }

            audioSource.PlayOneShot(GameManager.singleton.walk[walkSound]);
        }
    }
    /// <summary>
    /// The special attack hides the gun and swings the special object from the gun's angle to 0,
    /// stepping once per physics step. It then fires specialBullet, starts a zombie wave, raises
    /// the object, scatters item drops, and finally restores the gun. The angle loop ends within 5
    /// degrees of 0 on the side it comes from.
    /// </summary>
    private IEnumerator Special()
    {
        gun.gameObject.SetActive(false);
        audioSource.PlayOneShot(GameManager.singleton.charge[12]);

        // A positive y scale on the gun sprite means it faces left, so the special object is
        // mirrored on x to match.
        bool left = gun.spriteRenderer.transform.localScale.y > 0;
        special.transform.localEulerAngles = new Vector3(0, 0, gun.transform.localEulerAngles.z + 90);

        if (left)
        {
            special.transform.localScale = new Vector3(-1, 1, 1);
        }

        else
        {
            special.transform.localScale = new Vector3(1, 1, 1);
        }

        special.SetActive(true);
        float z = 0;

        while ((special.transform.localEulerAngles.z > 5 && left) || (special.transform.localEulerAngles.z < 355 && !left))
        {
            special.transform.localEulerAngles = new Vector3(0, 0, Mathf.SmoothDampAngle(special.transform.localEulerAngles.z, 0, ref z, 0.2f));
            yield return new WaitForFixedUpdate();
        }

        GameManager.singleton.Shout(transform.position, 5);
        // The bullet is created under the "Special" child to copy its pose, then unparented so it
        // moves on its own.
        GameObject specialBullet = Instantiate(GameManager.singleton.specialBullet, special.transform.Find("Special").transform);
        specialBullet.transform.localPosition = new Vector3(-0.05f, 0.1f);
        specialBullet.transform.parent = null;
        audioSource.PlayOneShot(GameManager.singleton.shot[15]);
        // The wave lasts target*30 steps; with target 30 that is 900 steps, so about 45 spawn
        // tries at four per 80 steps.
        zombie = GameManager.singleton.target * 30;
        z = 0;
        special.transform.localPosition = new Vector3(0, 0.35f, 0);

        while (special.transform.localPosition.y < 0.49f)
        {
            special.transform.localPosition = new Vector3(0, Mathf.SmoothDamp(special.transform.localPosition.y, 0.5f, ref z, 0.2f));
            yield return new WaitForFixedUpdate();
        }

        // First drop, on the left: with hasXueBao and protect at least 3 it is a random pick from
        // the five listed types; with hasXueBao alone it is type 11; otherwise type 0.
        Item item = Instantiate(GameManager.singleton.item, transform.position + new Vector3(Random.Range(-1f, -0.75f), Random.Range(-0.25f, 0.25f)), Quaternion.Euler(Vector3.zero)).GetComponent<Item>();
        item.y = Random.Range(5f, 7f);

        if (hasXueBao && protect >= 3)
        {
            int[] items_ = { 1, 2, 8, 9, 10 };
            item.itemType = items_[Random.Range(0, 5)];
        }

        else
        {
            if (hasXueBao)
            {
                item.itemType = 11;
            }

            else
            {
                item.itemType = 0;
            }
        }

        // First count the usable guns 1 to 3, then fill the list with their item types 8, 9 and 10
        // in that order.
        int length = 0;

        if (gun.ableToUse[1])
        {
            length++;
        }

        if (gun.ableToUse[2])
        {
            length++;
        }

        if (gun.ableToUse[3])
        {
            length++;
        }

        int[] list = new int[length];
        length = 0;

        if (gun.ableToUse[1])
        {
            list[length] = 8;
            length++;
        }

        if (gun.ableToUse[2])
        {
            list[length] = 9;
            length++;
        }

        if (gun.ableToUse[3])
        {
            // The last slot needs no increment, because the index is not used again.
            list[length] = 10;
        }

        // Each usable gun gets one drop. Then up to three extra random picks from the list follow,
        // with chances 3/5, 2/5 and 1/5, since the integer Random.Range(0, 5) returns 0 to 4.
        if (list.Length != 0)
        {
            for (int i = 0; i < list.Length; i++)
            {
                item = Instantiate(GameManager.singleton.item, transform.position + new Vector3(Random.Range(-0.75f + i * 0.08f, -0.67f + i * 0.08f), Random.Range(-0.25f, 0.25f)), Quaternion.Euler(Vector3.zero)).GetComponent<Item>();
                item.y = Random.Range(5f, 7f);
                item.itemType = list[i];
            }

            if (Random.Range(0, 5) < 3)
            {
                item = Instantiate(GameManager.singleton.item, transform.position + new Vector3(Random.Range(-0.5f, -0.25f), Random.Range(-0.25f, 0.25f)), Quaternion.Euler(Vector3.zero)).GetComponent<Item>();
                item.y = Random.Range(5f, 7f);
                item.itemType = list[Random.Range(0, list.Length)];
            }

            if (Random.Range(0, 5) < 2)
            {
                item = Instantiate(GameManager.singleton.item, transform.position + new Vector3(Random.Range(-0.25f, 0.0f), Random.Range(-0.25f, 0.25f)), Quaternion.Euler(Vector3.zero)).GetComponent<Item>();
                item.y = Random.Range(5f, 7f);
                item.itemType = list[Random.Range(0, list.Length)];
            }

            if (Random.Range(0, 5) < 1)
            {
                item = Instantiate(GameManager.singleton.item, transform.position + new Vector3(Random.Range(0.0f, 0.25f), Random.Range(-0.25f, 0.25f)), Quaternion.Euler(Vector3.zero)).GetComponent<Item>();
                item.y = Random.Range(5f, 7f);
                item.itemType = list[Random.Range(0, list.Length)];
            }
        }

        item = Instantiate(GameManager.singleton.item, transform.position + new Vector3(Random.Range(0.25f, 0.5f), Random.Range(-0.25f, 0.25f)), Quaternion.Euler(Vector3.zero)).GetComponent<Item>();
        item.y = Random.Range(5f, 7f);
        // The integer Random.Range(1, 3) gives type 1 or 2.
        item.itemType = Random.Range(1, 3);

        // An ammo type stays a candidate while its bulletMax differs from the value listed for it.
        // One candidate becomes item type index+3 (3 to 6), and if none are left, type 7 drops
        // instead.
        var ammos = new System.Collections.Generic.List<int> { 0, 1, 2, 3 };

        if (gun.bulletMax[0] == 20)
        {
            ammos.Remove(0);
        }

        if (gun.bulletMax[1] == 50)
        {
            ammos.Remove(1);
        }

        if (gun.bulletMax[2] == 30)
        {
            ammos.Remove(2);
        }

        if (gun.bulletMax[3] == 10)
        {
            ammos.Remove(3);
        }

        if (ammos.Count > 0)
        {
            item = Instantiate(GameManager.singleton.item, transform.position + new Vector3(Random.Range(0.5f, 0.75f), Random.Range(-0.25f, 0.25f)), Quaternion.Euler(Vector3.zero)).GetComponent<Item>();
            item.y = Random.Range(5f, 7f);
            item.itemType = ammos[Random.Range(0, ammos.Count)] + 3;
        }

        else
        {
            item = Instantiate(GameManager.singleton.item, transform.position + new Vector3(Random.Range(0.5f, 0.75f), Random.Range(-0.25f, 0.25f)), Quaternion.Euler(Vector3.zero)).GetComponent<Item>();
            item.y = Random.Range(5f, 7f);
            item.itemType = 7;
        }

        // The gun comes back pointing at -90 degrees.
        gun.transform.localEulerAngles = new Vector3(0, 0, -90);
        gun.gameObject.SetActive(true);
        special.SetActive(false);
    }

    /// <summary>
    /// Gives 100 steps of invincibility and spawns 20 particles as children at 0.05 s intervals,
    /// about one second in all.
    /// </summary>
    private IEnumerator Health()
    {
        invincible = 100;

        for (int i = 0; i < 20; i++)
        {
            Instantiate(GameManager.singleton.health_li, transform.position + new Vector3(Random.Range(-0.12f, 0.12f), Random.Range(0, 0.5f)), Quaternion.Euler(Vector3.zero)).transform.parent = transform;
            yield return new WaitForSeconds(0.05f);
        }
    }

    /// <summary>
    /// Hit screen effect over up to 2 s of scaled time. components[1] parameter 0 fades from red
    /// 0.5 to 0 and parameter 2 from 0.3 to 0.2, while components[3] parameter 0 drops from 1 to
    /// 0.1 over the first 0.5 s. At time 1 s that gives red 0.25 and 0.25. It stops early on death
    /// and then holds the start values.
    /// </summary>
    private IEnumerator Hitted()
    {
        float time = 0;
        // Move adds cameraShake to the camera and then zeroes it, so this effect is set again
        // every frame for the first 0.05 s.
        GameManager.singleton.cameraShake = new Vector3(Random.Range(-1f, 1f), Random.Range(-1f, 1f)).normalized * 0.2f;

        while (time < 2 && !isDead)
        {
            time += Time.deltaTime;

            if (time <= 0.05f)
            {
                GameManager.singleton.cameraShake = new Vector3(Random.Range(-1f, 1f), Random.Range(-1f, 1f)).normalized * 0.15f;
            }

            volume.profile.components[1].parameters[0].SetValue(new ColorParameter(new Color(.5f - time / 4f, 0, 0), true));
            volume.profile.components[1].parameters[2].SetValue(new FloatParameter(0.3f - time / 2f * 0.1f, true));

            if (time < 0.5f)
            {
                volume.profile.components[3].parameters[0].SetValue(new FloatParameter(1 - time / 0.5f * 0.9f, true));
            }

            else
            {
                volume.profile.components[3].parameters[0].SetValue(new FloatParameter(0.1f, true));
            }

            yield return null;
        }

        if (isDead)
        {
            volume.profile.components[1].parameters[0].SetValue(new ColorParameter(new Color(.5f, 0, 0), true));
            volume.profile.components[1].parameters[2].SetValue(new FloatParameter(.3f, true));
            volume.profile.components[3].parameters[0].SetValue(new FloatParameter(1f, true));
        }

        else
        {
            volume.profile.components[1].parameters[0].SetValue(new ColorParameter(new Color(0, 0, 0), true));
            volume.profile.components[1].parameters[2].SetValue(new FloatParameter(.2f, true));
            volume.profile.components[3].parameters[0].SetValue(new FloatParameter(.1f, true));
        }
    }

    /// <summary>
    /// Ignored while invincible or once HP is at 0 or below; otherwise it grants 100 steps of
    /// invincibility. Only real HP loss resets the kill count. The hit clip is index 4, 5 or 6,
    /// because the integer Random.Range has an exclusive upper bound.
    /// </summary>
    public void Hit()
    {
        if (invincible > 0 || HP <= 0)
        {
            return;
        }

        invincible = 100;
        StartCoroutine(Hitted());
        GameManager.singleton.audioSource.PlayOneShot(GameManager.singleton.hit[Random.Range(4, 7)]);

        if (protect > 0)
        {
            protect--;
        }

        else
        {
            HP--;
            GameManager.singleton.kill[playerID] = 0;
        }

        // Dead starts in the same call that takes the last HP.
        if (HP <= 0)
        {
            StartCoroutine(Dead());
        }

        // Three type-true blood drops come from 0.5 above the player, then five type-false drops
        // from the feet. pn is +1 or -1 and flips both velocity parts together.
        Blood blood;
        blood = Instantiate(GameManager.singleton.blood, new Vector3(transform.position.x, transform.position.y + 0.5f), Quaternion.Euler(Vector3.zero)).GetComponent<Blood>();
        blood.type = true;
        blood.y = transform.position.y + Random.Range(-0.3f, 0.3f);
        blood.vy = Random.Range(-1f, 1f) * Random.Range(1f, 1.5f);
        blood.vx = Random.Range(-1f, 1f) * Random.Range(1f, 1.5f);
        blood = Instantiate(GameManager.singleton.blood, new Vector3(transform.position.x, transform.position.y + 0.5f), Quaternion.Euler(Vector3.zero)).GetComponent<Blood>();
        blood.type = true;
        blood.y = transform.position.y + Random.Range(-0.3f, 0.3f);
        blood.vy = Random.Range(-1, 1f) * Random.Range(1f, 1.5f);
        blood.vx = Random.Range(-1f, 1f) * Random.Range(1f, 1.5f);
        blood = Instantiate(GameManager.singleton.blood, new Vector3(transform.position.x, transform.position.y + 0.5f), Quaternion.Euler(Vector3.zero)).GetComponent<Blood>();
        blood.type = true;
        blood.y = transform.position.y + Random.Range(-0.3f, 0.3f);
        blood.vy = Random.Range(-1, 1f) * Random.Range(1f, 1.5f);
        blood.vx = Random.Range(-1f, 1f) * Random.Range(1f, 1.5f);

        for (int i = 0; i < 5; i++)
        {
            blood = Instantiate(GameManager.singleton.blood, new Vector3(transform.position.x, transform.position.y), Quaternion.Euler(Vector3.zero)).GetComponent<Blood>();
            blood.type = false;
            blood.y = transform.position.y + Random.Range(-0.3f, 0.3f);
            int pn = 1 - Random.Range(0, 2) * 2;
            blood.vy = pn * Random.Range(-1, 1f) * Random.Range(1f, 2f);
            blood.vx = pn * Random.Range(-1, 1f) * Random.Range(1f, 2f);
        }
    }

    /// <summary>
    /// Death: time scale drops to 0.05, so the camera loops below wait in real time. The head is
    /// thrown off as a Drop. The first loop pans the camera toward (0, 0.5) and zooms in, raising
    /// the zoom step by 0.00001 each 0.01 s up to 0.005, and stops once the size reaches 2.5. The
    /// second loop lowers the step again and stops when it reaches 0 or the size is 2.5 or less.
    /// </summary>
    private IEnumerator Dead()
    {
        Time.timeScale = 0.05f;
        invincible = 0;
        isDead = true;
        anim.enabled = false;
        sr.sprite = dead;
        GameManager.singleton.deadBGM.enabled = true;
        deadMenu.SetActive(true);

        if (GameManager.singleton.isPhone)
        {
            GameManager.singleton.phoneInput.SetActive(false);
        }

        Drop drop = Instantiate(GameManager.singleton.drop, transform).GetComponent<Drop>();
        drop.isHead = true;
        drop.transform.localPosition = new Vector3(0, 0.6565f);
        drop.transform.localEulerAngles = Vector3.zero;
        drop.y = transform.position.y;
        // The throw follows the last movement direction; moving right gives vx = 2 and vy = 1.
        drop.vy = 1 + rb.velocity.normalized.y;
        drop.vx = rb.velocity.normalized.x * 2;
        drop.ve = 180;
        drop.GetComponent<SpriteRenderer>().sprite = head;

        float zoom = 0.0f;

        while (Mathf.Abs(cam.transform.localPosition.x) > 0.1f || Mathf.Abs(cam.transform.localPosition.y) > 0.1f || cam.orthographicSize > 1)
        {
            if (Mathf.Abs(cam.transform.localPosition.x) > 0.1f || Mathf.Abs(cam.transform.localPosition.y) > 0.1f)
            {
                cam.transform.localPosition = Vector3.SmoothDamp(cam.transform.localPosition, new Vector3(0, 0.5f), ref camSpeed, 10f);
            }

            if (zoom < 0.005f)
            {
                zoom += 0.00001f;
            }

            if (cam.orthographicSize > 2.5f)
            {
                cam.orthographicSize -= zoom;
            }

            else
            {
                break;
            }

            yield return new WaitForSecondsRealtime(0.01f);
        }

        while (Mathf.Abs(cam.transform.localPosition.x) > 0.1f || Mathf.Abs(cam.transform.localPosition.y) > 0.1f || cam.orthographicSize > 1)
        {
            if (Mathf.Abs(cam.transform.localPosition.x) > 0.1f || Mathf.Abs(cam.transform.localPosition.y) > 0.1f)
            {
                cam.transform.localPosition = Vector3.SmoothDamp(cam.transform.localPosition, new Vector3(0, 0.5f), ref camSpeed, 10f);
            }

            if (zoom > 0)
            {
                zoom -= 0.00001f;
            }

            else
            {
                break;
            }

            if (cam.orthographicSize > 2.5f)
            {
                cam.orthographicSize -= zoom;
            }

            else
            {
                break;
            }

            yield return new WaitForSecondsRealtime(0.01f);
        }
    }

    private void LateUpdate()
    {
        if (GameManager.singleton.isPaused)
        {
            return;
        }

        // Snaps the position to a 1/32-unit grid, so 1.01 / 0.03125 = 32.32, rounded to 32,
        // becomes 1.0.
        transform.position = new Vector2(Mathf.Round(transform.position.x / 0.03125f) * 0.03125f, Mathf.Round(transform.position.y / 0.03125f) * 0.03125f);
    }

    /// <summary>
    /// Pushes the body, sets the run animation and flips the sprite, ignoring |x| of 0.1 or less.
    /// While moving it emits a Shout of radius 2.5 every 11 steps. It then eases the camera toward
    /// a target of velocity*0.2, plus 0.5 up, plus half the facing vector. For example, velocity
    /// (2, 0) and forward (1, 0) give (0.9, 0.5).
    /// </summary>
    private void Move(Vector2 direction)
    {
        if (direction != Vector2.zero)
        {
            shout++;

            if (shout > 10)
            {
                shout = 0;
                GameManager.singleton.Shout(transform.position, 2.5f);
            }

            rb.AddForce(direction);
            anim.SetBool("Run", true);

            if (direction.x > 0.1f)
            {
                sr.flipX = true;
            }

            else if (direction.x < -0.1f)
            {
                sr.flipX = false;
            }
        }

        else
        {
            anim.SetBool("Run", false);
        }

        camMove = rb.velocity * 0.2f + Vector2.up * 0.5f;
        camMove.x += GameManager.singleton.forward[playerID].x / 2;
        camMove.y += GameManager.singleton.forward[playerID].y / 2;
        cam.transform.localPosition = Vector3.SmoothDamp(cam.transform.localPosition, camMove, ref camSpeed, 0.3f);
        // Shake is added after smoothing and then cleared, so each value set on GameManager
        // affects one step only.
        cam.transform.position += GameManager.singleton.cameraShake;
        GameManager.singleton.cameraShake = Vector3.zero;
    }
}
