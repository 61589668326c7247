/*
 * Collects per-frame input for player slot 0 from keyboard and mouse, gamepad or on-screen touch
 * controls into public arrays that other scripts read, and advances 2D physics by hand. Awake
 * switches Physics2D to script simulation, so physics moves only through the Simulate calls in
 * FixedUpdate (at time scale 1) or Update (at any other time scale), and neither runs while
 * paused. Update rebuilds move, aim, fire, reload and throw each frame, and later input sources
 * override earlier ones. It also tracks whether the last input came from a controller, which
 * switches the cursor and the touch UI. Touch buttons call PhoneInput, which sets one-shot flags
 * that the next Update consumes. Pause toggles the pause UI and a post-processing value and
 * briefly blocks input on resume, and Shout wakes disabled zombies within a radius.
 */
using UnityEngine.SceneManagement;
using UnityEngine;

public class GameManager : MonoBehaviour
{
    /// <summary>
    /// Set by the first instance to wake. Ground reaches shared prefabs, the player and the score
    /// through it.
    /// </summary>
    public static GameManager singleton;
    public Player[] player;
    /// <summary>
    /// Input arrays are indexed by player slot. Awake sizes them to two, but Update only fills slot
    /// 0.
    /// </summary>
    public Vector2[] move;
    public Vector2[] forward;
    public bool[] fier;
    public bool[] reload;
    public bool[] boom;
    /// <summary>
    /// Update only ever sets drum, special and health to true and never resets them, unlike move,
    /// forward, fier, reload and boom.
    /// </summary>
    public bool[] drum;
    public bool[] special;
    public bool[] health;
    /// <summary>
    /// Set true on the first frame the kill count reaches target. Update sets it only while it is
    /// false, so the ready sound plays once while it stays true.
    /// </summary>
    public bool[] ready;
    public int[] change;

    public Camera cam;

    public GameObject blood;
    public GameObject zombie;
    public GameObject phoneInput;
    public GameObject lit;
    public GameObject[] things;
    public GameObject body;
    public GameObject drop;
    public GameObject boomObject;
    public GameObject boomLit;
    public GameObject drumObj;
    public GameObject gunBoom;
    public GameObject text;
    public GameObject health_li;
    public GameObject specialBullet;
    public GameObject item;
    public GameObject wall;
    public GameObject pause;
    public GameObject h1;
    public GameObject h2;
    public GameObject h3;
    public Sprite zombieHead;
    public Sprite zombie2Head;
    public Sprite[] bloodS;
    public Sprite[] bloodOnFloor;
    public Sprite[] bloodOnFloor2;
    public Sprite[] items;
    public Sprite[] itemShadows;
    public Sprite[] walls;
    public AudioClip[] shot;
    public AudioClip[] dryFire;
    public AudioClip[] reload_1;
    public AudioClip[] reload_2;
    public AudioClip[] charge;
    public AudioClip[] grab;
    public AudioClip[] explod;
    public AudioClip[] walk;
    public AudioClip[] hit;
    public AudioClip di;
    public AudioClip specialSound;
    public AudioSource audioSource;
    public AudioSource deadBGM;
    public Material defaltMaterial;
    public Material zombie2mat;

    public Vector3 cameraShake;

    /// <summary>
    /// Kills per player slot, compared with target every frame.
    /// </summary>
    public int[] kill;

    public int target;
    public int score;

    public RuntimeAnimatorController zombie2anim;
    public UnityEngine.Rendering.Volume volume;

    /// <summary>
    /// Update only counts this down while it is positive, so it can end slightly below zero.
    /// </summary>
    public float zombieShout;
    public SimpleTouchController phoneMove;
    public SimpleTouchController phoneForward;
    public bool isPaused;
    /// <summary>
    /// Seconds left during which Update skips all input handling.
    /// </summary>
    float block;

    /// <summary>
    /// Pausing does not change Time.timeScale. The isPaused flag instead stops the manual physics
    /// steps, and Update keeps reading input so Escape or the start button can unpause.
    /// </summary>
    public void Pause(bool p)
    {
        isPaused = p;
        if (isPaused)
        {
            // Parameter 5 of component 4 in the volume profile is set to 0.1 while paused and back
            // to 10 on resume. The index pair depends on the order of overrides in the assigned
            // profile.
            volume.profile.components[4].parameters[5].SetValue(new UnityEngine.Rendering.FloatParameter(0.1f, true));
            pause.SetActive(true);
            if (isPhone)
                phoneInput.SetActive(false);
        }
        else
        {
            volume.profile.components[4].parameters[5].SetValue(new UnityEngine.Rendering.FloatParameter(10f, true));
            pause.SetActive(false);
            // The three h panels are hidden on resume. Pausing does not show them.
            h1.SetActive(false);
            h2.SetActive(false);
            h3.SetActive(false);
            if (isPhone)
                phoneInput.SetActive(true);
            // Input is ignored for 0.2 seconds after unpausing, so the key or button that closed
            // the pause menu does not also fire or throw in the same press. The fire and throw
            // flags left from the paused frames are cleared for the same reason.
            block = 0.2f;
            fier[0] = false;
            boom[0] = false;
        }
    }
    private void Awake()
    {
        // In script mode Unity no longer steps 2D physics by itself, so the Simulate calls below
        // are the only thing that advances it.
        Physics2D.simulationMode = SimulationMode2D.Script;
        Time.timeScale = 1;
        isPaused = false;
        if (singleton == null)
        {
            singleton = this;
        }
        else
        {
            // Destroy(this) removes only this component, and the rest of Awake still runs for the
            // duplicate.
            Destroy(this);
        }
        move = new Vector2[2];
        forward = new Vector2[2];
        fier = new bool[2];
        reload = new bool[2];
        change = new int[2];
        boom = new bool[2];

        kill = new int[2];
        ready = new bool[2];
        special = new bool[2];
        drum = new bool[2];
        health = new bool[2];
        // Default direction for phone and gamepad throws before any aim input has been given.
        lastForward = Vector2.left;
        // Starts in touch mode with the touch controls shown. Nothing in this file sets isPhone
        // back to false.
        isPhone = true;
        phoneInput.SetActive(true);
    }

    private void FixedUpdate()
    {
        // At normal time scale, physics steps once per fixed update. Inside FixedUpdate,
        // Time.deltaTime reports the fixed step.
        if (!isPaused && Time.timeScale == 1)
        {
            Physics2D.Simulate(Time.deltaTime);
        }
    }
    private void Update()
    {
        // At any other time scale, physics steps once per rendered frame using the scaled frame
        // time instead, so exactly one of the two paths runs.
        if (!isPaused && Time.timeScale!=1)
        {
            Physics2D.Simulate(Time.deltaTime);
        }
        if (block > 0)
        {
            block -= Time.deltaTime;
            // The early return also skips clearing the input arrays, so the previous frame's
            // move and aim values remain readable while blocked.
            return;
        }
        int playerNum = 0;
        // These five values are cleared each frame, so they reflect only the input given this
        // frame.
        move[playerNum] = Vector2.zero;
        forward[playerNum] = Vector2.zero;
        fier[playerNum] = false;
        reload[playerNum] = false;
        boom[playerNum] = false;
        // Opposite keys cancel each other: holding W and S together leaves y at 0.
        if (Input.GetKey(KeyCode.W) && !Input.GetKey(KeyCode.S))
        {
            move[playerNum].y = 1;
            
            isController = false;
        }
        if (Input.GetKey(KeyCode.S) && !Input.GetKey(KeyCode.W))
        {
            move[playerNum].y = -1;
            
            isController = false;
        }
        if (Input.GetKey(KeyCode.A) && !Input.GetKey(KeyCode.D))
        {
            move[playerNum].x = -1;
            
            isController = false;
        }
        if (Input.GetKey(KeyCode.D) && !Input.GetKey(KeyCode.A))
        {
            move[playerNum].x = 1;
            
            isController = false;
        }
        // A stick pushed past the 0.1 dead zone replaces the keyboard vector entirely and switches
        // to controller mode.
        if (Mathf.Abs(Input.GetAxis("Horizontal"))>0.1f || Mathf.Abs(Input.GetAxis("Vertical")) > 0.1f)
        {
            move[playerNum].x = Input.GetAxis("Horizontal");
            move[playerNum].y = Input.GetAxis("Vertical");
            move[playerNum] = move[playerNum].normalized;
            isController = true;
        }
        // Normalising keeps diagonal keyboard movement at unit length. For example, W+D gives (1,
        // 1), which becomes about (0.71, 0.71).
        move[playerNum] = move[playerNum].normalized;
        if (isPhone)
        {
            // When the touch move pad is pushed past 0.1, it overrides both the keyboard and the
            // stick.
            if (phoneMove.GetTouchPosition.magnitude > 0.1f)
            {
                move[playerNum] = phoneMove.GetTouchPosition.normalized;
            }
            forward[playerNum] = phoneForward.GetTouchPosition.normalized;
            // Firing needs the aim pad pushed to nearly its full range, so small aim adjustments
            // do not shoot.
            if (phoneForward.GetTouchPosition.magnitude > 0.95f)
            {
                fier[playerNum] = true;
            }
            // lastForward only updates on a real aim, so releasing the pad keeps the last
            // direction for throws.
            if (forward[playerNum].magnitude > 0.1f)
            {
                lastForward = forward[playerNum];
            }
        }
        else
        {
            if (!isController)
            {
                // Aim is the direction from the gun to the mouse in world space. The z of
                // ScreenToWorldPoint is dropped when it is stored in a Vector2.
                forward[playerNum] = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                forward[playerNum].x -= player[playerNum].gun.transform.position.x;
                forward[playerNum].y -= player[playerNum].gun.transform.position.y;
                forward[playerNum] = forward[playerNum].normalized;
                if (Input.GetMouseButton(0))
                    fier[playerNum] = true;
            }
        }
        if (!isPhone)
        {
            // A mouse click brings back mouse mode, which then shows and unlocks the cursor below.
            if (isController && Input.GetMouseButton(0))
            {
                isController = false;
            }
            if (isController && Cursor.visible)
            {
                Cursor.visible = false;
                Cursor.lockState = CursorLockMode.Locked;
            }
            else if (!isController && !Cursor.visible)
            {
                Cursor.visible = true;
                Cursor.lockState = CursorLockMode.None;
            }
        }
        // The right stick overrides mouse or touch aim. forward keeps the raw stick values, while
        // lastForward stores them normalised.
        if (Mathf.Abs(Input.GetAxis("h2")) > 0.1f || Mathf.Abs(Input.GetAxis("v2")) > 0.1f)
        {
            forward[playerNum].x = Input.GetAxis("h2");
            forward[playerNum].y = Input.GetAxis("v2");
            lastForward = forward[playerNum].normalized;
            isController = true;
        }
        if (Input.GetAxis("Fire") > 0)
        {
            fier[playerNum] = true;
            isController = true;
        }
        if (Input.GetKey(KeyCode.R))
        {
            reload[playerNum] = true;
            isController = false;
        }
        // Touch button flags are consumed here, so each tap counts for exactly one frame.
        if (phoneReloadBuffer)
        {
            reload[playerNum] = true;
            phoneReloadBuffer = false;
        }

        if (Input.GetKey(KeyCode.JoystickButton2))
        {
            reload[playerNum] = true;
            isController = true;
        }
        if (Input.GetKey(KeyCode.Q))
        {
            boom[playerNum] = true;
            isController = false;
        }
        if (phoneBoomBufer)
        {
            boom[playerNum] = true;
            phoneBoomBufer = false;
            // Touch and gamepad throws use lastForward because the aim pad or stick may already be
            // released. The Q key keeps the mouse aim computed above.
            forward[playerNum] = lastForward;
        }
        if (Input.GetKey(KeyCode.JoystickButton0))
        {
            boom[playerNum] = true;
            forward[playerNum] = lastForward;
            isController = true;
        }
        // GetKeyDown toggles once per press, whereas the action keys above use GetKey and repeat
        // while held.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            Pause(!isPaused);
            isController = false;
        }
        if (Input.GetKeyDown(KeyCode.JoystickButton7))
        {
            Pause(!isPaused);
            isController = true;
        }
        if (Input.GetKey(KeyCode.F))
        {
            special[playerNum] = true;
            isController = false;
        }
        if (phoneSpecialBuffer)
        {
            special[playerNum] = true;
            phoneSpecialBuffer = false;
        }

        if (Input.GetKey(KeyCode.JoystickButton9))
        {

            special[playerNum] = true;
            isController = true;
        }
        if (Input.GetKey(KeyCode.E))
        {
            isController = false;
            drum[playerNum] = true;
        }
        if (phoneDrunBuffer)
        {
            drum[playerNum] = true;
            phoneDrunBuffer = false;
            forward[playerNum] = lastForward;
        }

        if (Input.GetKey(KeyCode.JoystickButton1))
        {
            drum[playerNum] = true;
            forward[playerNum] = lastForward;
            isController = true;
        }
        if (Input.GetKey(KeyCode.H))
        {
            isController = false;
            health[playerNum] = true;
        }
        if (phoneHealthBuffer)
        {
            health[playerNum] = true;
            phoneHealthBuffer = false;
        }

        if (Input.GetKey(KeyCode.JoystickButton3))
        {
            health[playerNum] = true;
            isController = true;
        }

        if (kill[playerNum] >= target && !ready[playerNum])
        {
            audioSource.PlayOneShot(specialSound);
            ready[playerNum] = true;
        }
        if (zombieShout > 0)
        {
            zombieShout -= Time.deltaTime;
        }
        if (zombieSay > 0)
        {
            zombieSay -= Time.deltaTime;
            zombieSayTime -= Time.deltaTime;
            // During an active zombieSay window, one hit clip at index 8, 9 or 10 plays every 5 to
            // 10 seconds. The integer Range excludes 11, so hit needs at least 11 entries.
            if (zombieSayTime <= 0)
            {
                zombieSayTime = UnityEngine.Random.Range(5f, 10f);
                audioSource.PlayOneShot(hit[UnityEngine.Random.Range(8, 11)]);
            }
        }
        // A left click in controller mode switches back to pointer input and, on phone, restores
        // the touch controls. The return skips the hide step below for that frame.
        if(Input.GetMouseButtonDown(0)&&isPhone&&isController)
        {
            phoneInput.SetActive(true);
            isController = false;
            return;
        }
        if (Input.GetMouseButtonDown(0) && isController)
        {
            isController = false;
            return;
        }
        // Controller use hides the touch controls.
        if (isController && phoneInput.activeSelf)
        {
            phoneInput.SetActive(false);
        }
    }

    public bool isPhone;
    public Vector2 lastForward;
    public bool isController;
    /// <summary>
    /// Called by the touch UI with a button code. Codes 0 to 6 each set one buffered flag, and any
    /// other value is ignored.
    /// </summary>
    public void PhoneInput(int type)
    {
        switch (type)
        {
            case 0:
                phoneReloadBuffer = true;
                break;
            case 1:
                phoneChangeUpBuffer = true;
                break;
            case 2:
                phoneChangeDownBuffer = true;
                break;
            case 3:
                phoneBoomBufer = true;
                break;
            case 4:
                phoneSpecialBuffer = true;
                break;
            case 5:
                phoneHealthBuffer = true;
                break;
            case 6:
                phoneDrunBuffer = true;
                break;
            default:
                break;
        }
    }

    public bool phoneReloadBuffer;
    public bool phoneChangeUpBuffer;
    public bool phoneChangeDownBuffer;
    public bool phoneBoomBufer;
    public bool phoneSpecialBuffer;
    public bool phoneHealthBuffer;
    public bool phoneDrunBuffer;

    public float zombieSay;
    public float zombieSayTime;
    public Collider2D[] hits;
    /// <summary>
    /// Enables every disabled Zombie component on a collider tagged Zombie on layer 9 (mask 1
    /// &lt;&lt; 9) within radius r of pos. Zombies that are already enabled are left as they are.
    /// </summary>
    public void Shout(Vector3 pos, float r)
    {
        Collider2D[] hits = Physics2D.OverlapCircleAll(pos, r, 1 << 9);
        if (hits.Length != 0)
        {
            foreach (Collider2D hit in hits)
            {
                if (hit.CompareTag("Zombie"))
                {
                    Zombie z = hit.GetComponent<Zombie>();
                    if (!z.enabled)
                        z.enabled = true;
                }
            }
        }
    }
}
