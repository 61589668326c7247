/*
 * Drives one player's weapon each frame while the game is unpaused and the player is alive,
 * reading the input flags in GameManager.singleton by playerID. It aims the gun along the negated
 * forward vector and mirrors the sprite, then fires through Fire, reloads through Relod and the
 * Reloading coroutine, throws grenades, and cycles GunType through slots 0 to 4. The cold field is
 * a shared cooldown for firing and switching. isReloading locks reloads, grenades and switching
 * both during a reload and during the type-4 sequence, which empties its magazine and then turns
 * into a throwable Boom_Gun.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;

public class Gun : MonoBehaviour
{
    public int playerID;
    /// <summary>
    /// bulletCount is the loaded magazine per type, bulletLeft the reserve and bulletMax the
    /// magazine size, all indexed by GunType.
    /// </summary>
    public int[] bulletCount;
    public int[] bulletLeft;
    /// <summary>
    /// Grenades left; each throw costs one and starts a one-second boomCold.
    /// </summary>
    public int boom;

    public Sprite[] sprites;
    public Vector3[] gunPos;
    public Vector3[] bulletPos;
    public Vector3[] dropPos;
    public Vector3[] reloadPos;
    public Sprite specialBullet;
    public Sprite specialDrop;
    public Sprite drop1;
    public Sprite drop2;
    public Sprite drop0;
    public SpriteRenderer spriteRenderer;
    public GameObject lit;
    public int GunType;

    public GameObject bullet;
    public GameObject drop;

    /// <summary>
    /// Slots that weapon switching may land on. Slot 0 is forced true before each search, and slot
    /// 4 is cleared once the type-4 gun is used up.
    /// </summary>
    public bool[] ableToUse;

    public AudioSource audioSource;

    /// <summary>
    /// Recoil offset added to the sprite's resting position; a shot sets it and Cold clears it 0.05
    /// s later.
    /// </summary>
    private Vector3 fireMove = Vector3.zero;
    /// <summary>
    /// The Boom_Gun spawned when the type-4 magazine runs dry. hasBoom stays true after spawning,
    /// so a later null can be told apart from not yet spawned.
    /// </summary>
    private Boom_Gun gunBoom;
    private Vector3 v;
    private Vector3 v2;
    private Vector3 v3;
    /// <summary>
    /// Type whose sprite was last applied; compared with GunType to refresh the sprite after a
    /// change.
    /// </summary>
    private int nowGunType;
    private float boomCold = 0f;
    private bool hasBoom = false;
    /// <summary>
    /// Seconds until the next shot or weapon switch is allowed; counts down in Update.
    /// </summary>
    public float cold;
    private float fireMoveSpeed;
    /// <summary>
    /// fire4 marks a running type-4 sequence, green alternates its shots between the green and red
    /// material flags, and dry lets the empty click play once per press.
    /// </summary>
    private bool fire4;
    private bool green;
    private bool dry;
    public int[] bulletMax;

    public bool isReloading;
    void Start()
    {
        // Copies the material, so the _Value, _IsGreen, _IsRed and _LitUp values set later change
        // only this gun's renderer.
        spriteRenderer.material = new Material(spriteRenderer.material);
        nowGunType = GunType;
        spriteRenderer.sprite = sprites[GunType];
    }

    // Update is called once per frame
    void Update()
    {
        // This return stops timers, aiming and input handling, but coroutines already started keep
        // running.
        if (GameManager.singleton.isPaused || GameManager.singleton.player[playerID].isDead) { return; }
        if (cold > 0f) { cold -= Time.deltaTime; }
        // Eases the sprite toward its resting spot plus recoil. Fire sets a 0.01 smoothing time so
        // the kick lands at once, and Cold raises it to 0.1 for a slower return.
        spriteRenderer.transform.localPosition = Vector3.SmoothDamp(spriteRenderer.transform.localPosition, gunPos[GunType] + fireMove, ref v, fireMoveSpeed);
        // The gun's right axis points opposite the aim, which is why bullets are launched along
        // -right. Smoothing is 0.2 s for type 4, 0.07 s normally and 0.5 s while reloading; on
        // phone the last forward is applied directly.
        if (GunType == 4)
        {
            transform.right = Vector3.SmoothDamp(transform.right, -GameManager.singleton.forward[playerID], ref v3, 0.2f);
        }
        else if (!isReloading)
        {
            if(GameManager.singleton.isPhone)
            {
                transform.right = -GameManager.singleton.lastForward;
            }
            else
            {
                transform.right = Vector3.SmoothDamp(transform.right, -GameManager.singleton.forward[playerID], ref v3, 0.07f);
            }
        }
        else
        {
            transform.right = Vector3.SmoothDamp(transform.right, -GameManager.singleton.forward[playerID], ref v3, 0.5f);
        }
        // Between 90 and 270 degrees the sprite is mirrored with y scale -1 so it is not drawn
        // upside down, and the flash child is turned to match.
        if ((transform.localEulerAngles.z < 270f) && (transform.localEulerAngles.z > 90f))
        {
            spriteRenderer.transform.localScale = Vector3.one - Vector3.up * 2f;
            lit.transform.localEulerAngles = Vector3.forward * 270f;
            if (GunType == 4)
            {
                // Mirrored twin of the type-4 offset below, with y negated. It overrides the eased
                // position set above.
                spriteRenderer.transform.localPosition = new Vector3(gunPos[GunType].x - 0.2f * (Mathf.Abs(((transform.localEulerAngles.z + 90f) % 180f) - 90f) / 90f), -(0.047f - 0.297f * (Mathf.Abs((transform.localEulerAngles.z % 180f) - 90f) / 90f)));
            }
        }
        else
        {
            spriteRenderer.transform.localScale = Vector3.one;
            lit.transform.localEulerAngles = Vector3.forward * 90f;
            if (GunType == 4)
            {
                // Type 4 places its sprite by the gun's angle. At z = 0 this gives x = gunPos.x
                // and y = 0.047 - 0.297 = -0.25; at z = 90 it gives x = gunPos.x - 0.2 and y =
                // 0.047.
                spriteRenderer.transform.localPosition = new Vector3(gunPos[GunType].x - 0.2f * (Mathf.Abs(((transform.localEulerAngles.z + 90f) % 180f) - 90f) / 90f), 0.047f - 0.297f * (Mathf.Abs((transform.localEulerAngles.z % 180f) - 90f) / 90f));
            }
        }
        // Reload wins over fire in the same frame. A fire press with the type-4 gun loaded only
        // arms the sequence: fire4 and isReloading are set and the frame ends, and the fire4 block
        // below then keeps shooting without checking the button.
        if (GameManager.singleton.reload[playerID])
        {
            Relod();
        }
        else if(GameManager.singleton.fier[playerID]&&!fire4)
        {
            if(!fire4&&(GunType == 4&&bulletCount[4]>0))
            {
                fire4 = true;
                isReloading = true;
                return;
            }
            else { Fire(); }
        }else
        {
            // Clearing dry here lets the next press on an empty magazine click again.
            dry = false;
        }

        if (nowGunType != GunType)
        {
            nowGunType = GunType;
            spriteRenderer.sprite = sprites[GunType];
        }

        // Type-4 sequence: one shot each time cold runs out, 0.11764 s apart or about 8.5 shots a
        // second, until the magazine is empty.
        if (fire4)
        {
            if (bulletCount[GunType] > 0&&cold<=0)
            {
                bulletCount[GunType]--;
                GameManager.singleton.Shout(transform.position, 5f);
                audioSource.PlayOneShot(GameManager.singleton.shot[GunType * 3 + UnityEngine.Random.Range(0, 3)]);
                spriteRenderer.material.SetFloat("_Value", 5f);
                if(green)
                {
                    green = false;
                    spriteRenderer.material.SetFloat("_IsGreen", 0f);
                    spriteRenderer.material.SetFloat("_IsRed",1f);
                }
                else
                {
                    green = true;
                    spriteRenderer.material.SetFloat("_IsGreen", 1f);
                    spriteRenderer.material.SetFloat("_IsRed",0f);
                }
                lit.SetActive(true);
                GameObject temp = Instantiate(bullet, spriteRenderer.transform);
                temp.transform.localPosition = bulletPos[GunType];
                // Launched along -right of the spawned bullet, which is the aim direction, at 150
                // units per second.
                temp.GetComponent<Rigidbody2D>().velocity = temp.transform.right * -150f;
                Bullet bullet1 = temp.GetComponent<Bullet>();
                bullet1.maxHit = 3;
                bullet1.hurt = 4;
                bullet1.playerID = playerID;
                Drop tempDrop = Instantiate(drop, spriteRenderer.transform).GetComponent<Drop>();
                tempDrop.transform.localPosition = dropPos[GunType];
                // Casing: y is set half a unit below the gun's world height with jitter, and the
                // sign of vx follows the same angle test as the mirroring.
                tempDrop.y = transform.position.y - 0.5f + UnityEngine.Random.Range(-0.2f, 0.1f);
                tempDrop.transform.localEulerAngles = Vector3.zero;
                tempDrop.vy = 1.1f + UnityEngine.Random.Range(-0.5f, 0.1f);
                if (transform.localEulerAngles.z > 90f && transform.localEulerAngles.z < 270f)
                {
                    tempDrop.vx = -0.8f + UnityEngine.Random.Range(-0.5f, 0.1f);
                }
                else
                {
                    tempDrop.vx = 0.8f + UnityEngine.Random.Range(-0.1f, 0.5f);
                }
                tempDrop.ve = UnityEngine.Random.Range(-3f, 3f) * 100f;
                StartCoroutine(Cold());
                cold = 0.11764f;
            }
            else if (bulletCount[GunType] <= 0)
            {
                if (gunBoom == null && hasBoom == false)
                {
                    gunBoom = Instantiate(GameManager.singleton.gunBoom).GetComponent<Boom_Gun>();
                    gunBoom.transform.parent = spriteRenderer.transform;
                    gunBoom.transform.localPosition = Vector3.zero;
                    gunBoom.transform.localEulerAngles = Vector3.zero;
                    gunBoom.transform.localScale = Vector3.one;
                    spriteRenderer.sprite = null;
                    hasBoom = true;
                }else if(gunBoom == null)
                {
                    if (hasBoom)
                    {
                        gunBoom = null;
                        hasBoom = false;
                        fire4 = false;
                        green = false;
                        isReloading = false;
                        GunType = 0;
                        spriteRenderer.material.SetFloat("_IsGreen", 0f);
                        spriteRenderer.material.SetFloat("_IsRed", 1f);
                        // Both endings set boomCold and cold to 1 s. The press that ended the
                        // sequence therefore cannot also throw a grenade in the check below, or
                        // fire or switch at once, and ableToUse[4] = false takes the slot out of
                        // switching.
                        boomCold = 1f;
                        cold = 1f;
                        ableToUse[4] = false;
                    }
                }
                else if (GameManager.singleton.fier[playerID]||GameManager.singleton.boom[playerID])
                {
                    // Hands the Boom_Gun the aim direction and owner, marks it thrown and stops
                    // tracking it here.
                    gunBoom.direction = GameManager.singleton.forward[playerID];
                    gunBoom.playerID = playerID;
                    gunBoom.isThrow = true;
                    gunBoom = null;
                    hasBoom = false;
                    fire4 = false;
                    green = false;
                    isReloading = false;
                    GunType = 0;
                    spriteRenderer.material.SetFloat("_IsGreen", 0f);
                    spriteRenderer.material.SetFloat("_IsRed", 1f);
                    boomCold = 1f;
                    ableToUse[4] = false;
                    cold = 1f;
                }
            }
        }

        // A boom press with no grenades left does nothing and starts no cooldown. boomCold counts
        // down on every frame it is positive, since the first branch needs it at or below zero.
        if ((!isReloading)&&(boomCold <= 0) && GameManager.singleton.boom[playerID])
        {
            if (boom > 0)
            {
                boomCold = 1f;
                boom--;
                Boom item = Instantiate(GameManager.singleton.boomObject, transform.position, Quaternion.Euler(Vector3.zero)).GetComponent<Boom>();
                item.direction = GameManager.singleton.forward[playerID];
                item.playerID = playerID;
            }
        }
        else if (boomCold > 0f)
        {
            boomCold -= Time.deltaTime;
        }

        // Switching needs no reload and no cooldown. A phone buffer flag stays set until this
        // point is reached, so a tap during a cooldown still switches once the cooldown ends.
        if (!isReloading && cold <= 0f)
        {
            if ((Input.GetAxis("Mouse ScrollWheel") > 0f)||GameManager.singleton.phoneChangeUpBuffer||Input.GetKeyDown(KeyCode.JoystickButton4))
            {
                GameManager.singleton.phoneChangeUpBuffer = false;
                int lastType = GunType;
                GunType += 1;
                if(GunType > 4)
                {
                    GunType = 0;
                }
                // Forcing slot 0 usable guarantees the search loop ends. Example: from type 1 with
                // only slots 0 and 2 usable, up goes to 2; up again skips 3 and 4 and wraps to 0.
                ableToUse[0] = true;
                while (ableToUse[GunType] == false)
                {
                    GunType += 1;
                    if (GunType > 4)
                    {
                        GunType = 0;
                    }
                }
                // The sound and the 0.5 s cooldown apply only when the type actually changed, e.g.
                // not when slot 0 is the only usable one.
                if (GunType != lastType)
                {
                    audioSource.PlayOneShot(GameManager.singleton.charge[GunType * 3 + UnityEngine.Random.Range(0, 3)]);
                    cold = 0.5f;
                }

            }
            else if (Input.GetAxis("Mouse ScrollWheel") < 0f||GameManager.singleton.phoneChangeDownBuffer || Input.GetKeyDown(KeyCode.JoystickButton5))
            {
                GameManager.singleton.phoneChangeDownBuffer = false;
                int lastType = GunType;
                // Same search downward, wrapping from 0 to 4.
                GunType -= 1;
                if (GunType < 0)
                {
                    GunType = 4;
                }
                ableToUse[0] = true;
                while (ableToUse[GunType] == false)
                {
                    GunType -= 1;
                    if (GunType < 0)
                    {
                        GunType = 4;
                    }
                }
                if (GunType != lastType)
                {
                    audioSource.PlayOneShot(GameManager.singleton.charge[GunType * 3 + UnityEngine.Random.Range(0, 3)]);
                    cold = 0.5f;
                }
            }
        }
    }
    /// <summary>
    /// Fires one shot of the current type when the cooldown is over, the magazine is loaded and no
    /// reload runs. Each case sets recoil, spawns bullets and a casing as children of the sprite,
    /// and sets its own cooldown. The clip index GunType * 3 + 0..2 picks one of three sounds per
    /// type, since Random.Range with ints excludes the upper bound.
    /// </summary>
    public void Fire()
    {
        if (cold <= 0&&bulletCount[GunType]>0&&!isReloading)
        {
            audioSource.PlayOneShot(GameManager.singleton.shot[GunType * 3 + UnityEngine.Random.Range(0, 3)]);
            bulletCount[GunType]--;
            GameManager.singleton.Shout(transform.position, 5f);
            GameObject temp;
            Drop tempDrop;
            switch (GunType)
            {
                // Type 0: one bullet at 150 with maxHit 2 and hurt 5, 0.5 s between shots.
                case 0:
                    spriteRenderer.material.SetFloat("_Value", 5f);
                    fireMove = Vector3.right * 0.1f;
                    fireMoveSpeed = 0.01f;
                    lit.SetActive(true);
                    temp = Instantiate(bullet, spriteRenderer.transform);
                    temp.transform.localPosition = bulletPos[GunType];
                    temp.GetComponent<Rigidbody2D>().velocity = temp.transform.right * -150f;
                    Bullet bullet1 = temp.GetComponent<Bullet>();
                    bullet1.maxHit = 2;
                    bullet1.hurt = 5;
                    bullet1.playerID = playerID;
                    tempDrop = Instantiate(drop, spriteRenderer.transform).GetComponent<Drop>();
                    tempDrop.transform.localPosition = dropPos[GunType];
                    tempDrop.y = transform.position.y - 0.5f + UnityEngine.Random.Range(-0.2f, 0.1f);
                    tempDrop.transform.localEulerAngles = Vector3.zero;
                    tempDrop.vy = 1.1f + UnityEngine.Random.Range(-0.5f, 0.1f);
                    if (transform.localEulerAngles.z > 90f && transform.localEulerAngles.z < 270f)
                    {
                        tempDrop.vx = -0.8f + UnityEngine.Random.Range(-0.5f, 0.1f);
                    }
                    else
                    {
                        tempDrop.vx = 0.8f + UnityEngine.Random.Range(-0.1f, 0.5f);
                    }
                    tempDrop.ve = UnityEngine.Random.Range(-3f, 3f) * 100f;
                    StartCoroutine(Cold());
                    cold = 0.5f;
                    break;
                case 1:
                    // Type 1 adds up to 2 degrees of random spread to the gun itself before
                    // spawning, and the next frame's aiming eases it back. Speed 100, hurt 2, 0.1
                    // s cooldown.
                    transform.localEulerAngles += Vector3.forward * UnityEngine.Random.Range(-2f, 2f);
                    spriteRenderer.material.SetFloat("_Value", 5f);
                    fireMove = Vector3.right * 0.1f;
                    fireMoveSpeed = 0.01f;
                    lit.SetActive(true);
                    temp = Instantiate(bullet, spriteRenderer.transform);
                    temp.transform.localPosition = bulletPos[GunType];
                    temp.GetComponent<Rigidbody2D>().velocity = temp.transform.right * -100f;
                    Bullet bullet2 = temp.GetComponent<Bullet>();
                    bullet2.maxHit = 2;
                    bullet2.hurt = 2;
                    bullet2.playerID = playerID;
                    tempDrop = Instantiate(drop, spriteRenderer.transform).GetComponent<Drop>();
                    tempDrop.transform.localPosition = dropPos[GunType];
                    tempDrop.y = transform.position.y - 0.5f + UnityEngine.Random.Range(-0.2f, 0.1f);
                    tempDrop.transform.localEulerAngles = Vector3.zero;
                    tempDrop.vy = 1.1f + UnityEngine.Random.Range(-0.5f, 0.1f);
                    if (transform.localEulerAngles.z > 90f && transform.localEulerAngles.z < 270f)
                    {
                        tempDrop.vx = -0.8f + UnityEngine.Random.Range(-0.5f, 0.1f);
                    }
                    else
                    {
                        tempDrop.vx = 0.8f + UnityEngine.Random.Range(-0.1f, 0.5f);
                    }
                    tempDrop.ve = UnityEngine.Random.Range(-3f, 3f) * 100f;
                    StartCoroutine(Cold());
                    cold = 0.1f;
                    break;
                case 2:
                    // Type 2: up to 4 degrees of spread, speed 200, maxHit 3, hurt 4, 0.2 s
                    // cooldown.
                    transform.localEulerAngles += Vector3.forward * UnityEngine.Random.Range(-4f, 4f);
                    spriteRenderer.material.SetFloat("_Value", 5f);
                    fireMove = Vector3.right * 0.1f;
                    fireMoveSpeed = 0.01f;
                    lit.SetActive(true);
                    temp = Instantiate(bullet, spriteRenderer.transform);
                    temp.transform.localPosition = bulletPos[GunType];
                    temp.GetComponent<Rigidbody2D>().velocity = temp.transform.right * -200f;
                    Bullet bullet3 = temp.GetComponent<Bullet>();
                    bullet3.maxHit = 3;
                    bullet3.hurt = 4;
                    bullet3.playerID = playerID;
                    tempDrop = Instantiate(drop, spriteRenderer.transform).GetComponent<Drop>();
                    tempDrop.transform.localPosition = dropPos[GunType];
                    tempDrop.y = transform.position.y - 0.5f + UnityEngine.Random.Range(-0.2f, 0.1f);
                    tempDrop.transform.localEulerAngles = Vector3.zero;
                    tempDrop.vy = 1.1f + UnityEngine.Random.Range(-0.5f, 0.1f);
                    if (transform.localEulerAngles.z > 90f && transform.localEulerAngles.z < 270f)
                    {
                        tempDrop.vx = -0.8f + UnityEngine.Random.Range(-0.5f, 0.1f);
                    }
                    else
                    {
                        tempDrop.vx = 0.8f + UnityEngine.Random.Range(-0.1f, 0.5f);
                    }
                    tempDrop.ve = UnityEngine.Random.Range(-3f, 3f) * 100f;
                    StartCoroutine(Cold());
                    cold = 0.2f;
                    break;
                case 3:
                    spriteRenderer.material.SetFloat("_Value", 5f);
                    fireMove = Vector3.right * 0.2f;
                    fireMoveSpeed = 0.01f;
                    lit.SetActive(true);
                    // Type 3 fires five pellets by stepping the gun's angle. Starting at -15 and
                    // adding 5 before each spawn gives -10, -5, 0, +5 and +10 degrees from the
                    // aim. The saved angle is then restored, so the casing and later frames use
                    // the true aim.
                    Vector3 thisAngle = transform.localEulerAngles;
                    transform.localEulerAngles -= Vector3.forward * 15f;
                    for (int i = 0; i < 5; i++)
                    {
                        transform.localEulerAngles += Vector3.forward * 5f;
                        temp = Instantiate(bullet, spriteRenderer.transform);
                        temp.transform.localPosition = bulletPos[GunType];
                        temp.GetComponent<Rigidbody2D>().velocity = temp.transform.right * -100f;
                        Bullet bullet4 = temp.GetComponent<Bullet>();
                        bullet4.maxHit = 2;
                        bullet4.hurt = 4;
                        bullet4.playerID = playerID;
                    }
                    transform.localEulerAngles = thisAngle;
                    tempDrop = Instantiate(drop, spriteRenderer.transform).GetComponent<Drop>();
                    tempDrop.transform.localPosition = dropPos[GunType];
                    tempDrop.y = transform.position.y - 0.5f + UnityEngine.Random.Range(-0.2f, 0.1f);
                    tempDrop.transform.localEulerAngles = Vector3.zero;
                    tempDrop.vy = 1.1f + UnityEngine.Random.Range(-0.5f, 0.1f);
                    if (transform.localEulerAngles.z > 90f && transform.localEulerAngles.z < 270f)
                    {
                        tempDrop.vx = -0.8f + UnityEngine.Random.Range(-0.5f, 0.1f);
                    }
                    else
                    {
                        tempDrop.vx = 0.8f + UnityEngine.Random.Range(-0.1f, 0.5f);
                    }
                    tempDrop.ve = UnityEngine.Random.Range(-3f, 3f) * 100f;
                    // The type-3 casing uses its own sprite; the cooldown is 0.8 s.
                    tempDrop.GetComponent<SpriteRenderer>().sprite = specialDrop;
                    StartCoroutine(Cold());
                    cold = 0.8f;
                    break;
            }
        }
        else if (bulletCount[GunType] <= 0&&(!isReloading)&&!dry)
        {
            audioSource.PlayOneShot(GameManager.singleton.dryFire[UnityEngine.Random.Range(0,3)]);
            dry = true;
        }
    }
    /// <summary>
    /// Ends the muzzle effect 0.05 s after a shot. It turns off the flash and _Value, clears the
    /// recoil and sets a 0.1 smoothing time so the sprite eases back. Each shot starts its own
    /// copy, separate from the cold field.
    /// </summary>
    IEnumerator Cold()
    {

        yield return new WaitForSeconds(0.05f);
        spriteRenderer.material.SetFloat("_Value", 0f);
        lit.SetActive(false);
        fireMove = Vector3.zero;
        fireMoveSpeed = 0.1f;
    }
    /// <summary>
    /// Starts a reload for types 0 to 3 when the magazine is below bulletMax and the reserve is
    /// above zero, and leaves a running reload alone. Type 4 has no case, so it is never reloaded
    /// here. Type 0's reserve is reset to the same constant on every call, so its reload is never
    /// refused for lack of reserve.
    /// </summary>
    void Relod()
    {
        if (isReloading)
        {
            return;
        }
        switch (GunType)
        {
            case 0:
                bulletLeft[0] = 114514; //无限子弹
                if (bulletCount[0] < bulletMax[0] && bulletLeft[0] > 0)
                {
                    StartCoroutine(Reloading(bulletMax[0]));
                }
                break;
            case 1:
                if (bulletCount[1] < bulletMax[1] && bulletLeft[1] > 0)
                {
                    StartCoroutine(Reloading(bulletMax[1]));
                }
                break;
            case 2:
                if (bulletCount[2] < bulletMax[2] && bulletLeft[2] > 0)
                {
                    StartCoroutine(Reloading(bulletMax[2]));
                }
                break;
            case 3:
                if (bulletCount[3] < bulletMax[3] && bulletLeft[3] > 0)
                {
                    StartCoroutine(Reloading(bulletMax[3]));
                }
                break;
        }
    }
    /// <summary>
    /// Runs a reload across frames: lowers the gun, drops a magazine, waits 0.3 s and 0.7 s with
    /// sounds, moves ammo into the magazine, raises the gun, clears isReloading and pulses _LitUp.
    /// The bullet argument is the magazine size to fill to.
    /// </summary>
    IEnumerator Reloading(int bullet)
    {
        isReloading = true;
        audioSource.PlayOneShot(GameManager.singleton.reload_1[GunType * 3 + UnityEngine.Random.Range(0, 3)]);
        v2 = Vector3.zero;
        // Eases toward y 0.3 but stops at 0.4. SmoothDamp only approaches its target, so a target
        // past the threshold is what lets the loop end; the gun is then snapped to 0.4.
        while (transform.localPosition.y > 0.4)
        {
            transform.localPosition = Vector3.SmoothDamp(transform.localPosition, Vector3.up * 0.3f, ref v2, 0.2f);
            yield return null;
        }
        transform.localPosition = Vector3.up * 0.4f;
        Drop tempDrop = Instantiate(drop, spriteRenderer.transform).GetComponent<Drop>();
        tempDrop.transform.localPosition = reloadPos[GunType];
        tempDrop.y = transform.position.y - 0.39f;
        tempDrop.transform.localEulerAngles = Vector3.forward * 90f;
        tempDrop.vy = 0f;
        // The dropped magazine spins at 300 in a random direction; type 3's magazine lies flat and
        // does not spin.
        if (UnityEngine.Random.Range(0, 2) == 0)
        {
            tempDrop.ve = 300f;
        }
        else
        {
            tempDrop.ve = -300f;
        }
        switch (GunType)
        {
            case 0:
                tempDrop.GetComponent<SpriteRenderer>().sprite = drop0;
                break;
            case 1:
                tempDrop.GetComponent<SpriteRenderer>().sprite = drop1;
                break;
            case 2:
                tempDrop.GetComponent<SpriteRenderer>().sprite = drop2;
                break;
            case 3:
                tempDrop.transform.localEulerAngles = Vector3.zero;
                tempDrop.ve = 0f;
                tempDrop.GetComponent<SpriteRenderer>().sprite = drop1;
                break;
        }
        yield return new WaitForSeconds(0.3f);
        audioSource.PlayOneShot(GameManager.singleton.reload_2[GunType * 3 + UnityEngine.Random.Range(0, 3)]);
        yield return new WaitForSeconds(0.7f);
        // Fills to the magazine size from reserve. Example: size 30, 12 loaded and 50 in reserve
        // needs 18, leaving 32 in reserve and 30 loaded; with a reserve of 10 it loads 22 and
        // empties the reserve.
        if (bulletLeft[GunType] >= (bullet - bulletCount[GunType]))
        {
            bulletLeft[GunType] = bulletLeft[GunType] - (bullet - bulletCount[GunType]);
            bulletCount[GunType] = bullet;
        }
        else if (bulletLeft[GunType] > 0)
        {
            bulletCount[GunType] += bulletLeft[GunType];
            bulletLeft[GunType] = 0;
        }
        v2 = Vector3.zero;
        audioSource.PlayOneShot(GameManager.singleton.charge[GunType * 3 + UnityEngine.Random.Range(0, 3)]);
        // Raises toward 0.6 and stops at 0.5 for the same reason as the lowering loop, ending at
        // the resting height 0.5.
        while (transform.localPosition.y < 0.5)
        {
            transform.localPosition = Vector3.SmoothDamp(transform.localPosition, Vector3.up * 0.6f, ref v2, 0.2f);
            yield return null;
        }
        transform.localPosition = Vector3.up * 0.5f;
        // Cleared before the flash, so the gun can fire and switch while _LitUp is still pulsing.
        isReloading = false;
        float litUp = 0f;
        // At 20 per second the flash rises past 1 in about 0.05 s, holds for 0.05 s and falls
        // again. The falling loop exits on a value at or below zero, so the last call pins it to
        // exactly 0.
        while (litUp < 1f)
        {
            litUp = litUp + Time.deltaTime * 20f;
            spriteRenderer.material.SetFloat("_LitUp", litUp);
            yield return null;
        }
        yield return new WaitForSeconds(0.05f);
        while (litUp > 0f)
        {
            litUp = litUp - Time.deltaTime * 20f;
            spriteRenderer.material.SetFloat("_LitUp", litUp);
            yield return null;
        }
        spriteRenderer.material.SetFloat("_LitUp", 0f);
    }
}
