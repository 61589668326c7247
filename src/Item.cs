/*
 * Runs a pickup that drops from height y onto the ground, then bobs, and applies its effect to a
 * player who touches it. Start takes the sprite and shadow from GameManager's tables by itemType,
 * sets the draw order, and parents the item to the ground tile beneath it, which it finds through
 * GroundManager. Update animates the fall first and then a repeating bob once y goes below zero.
 * OnTriggerEnter2D acts only after landing. It reads the touching player's state in GameManager
 * and either changes that state and removes the item, or leaves the item in place.
 */
using UnityEngine;

public class Item : MonoBehaviour
{
    /*
     * Item是在GroundTiles上的物体，会随地面层的变化而变化，范围仅为单个块，
     * 如子弹，枪，油桶，血包。
    */
    public float y;
    float yv;//垂直方向上的速度，用于模拟投抛运动
    float t;//用于不断产生sin函数的变化
    public SpriteRenderer shadow;
    public SpriteRenderer sprite;
    //用编号来区分物体，更方便
    public int itemType;

    /// <summary>
    /// Set at pickup so that further trigger calls cannot give the item twice. Such calls can still
    /// arrive because Destroy only takes effect at the end of the frame.
    /// </summary>
    bool isCollected;
    
    /// <summary>
    /// The draw order is set once from the ground-level height y as (position.y - y) * -32. For
    /// example, position.y 3 with y 1 gives -64. Items lower on screen get a higher order and draw
    /// over items above them.
    /// </summary>
    private void Start()
    {
        // itemType indexes both GameManager tables, so every type needs an entry in items and in
        // itemShadows. The same number also picks the case in OnTriggerEnter2D.
        sprite.sprite = GameManager.singleton.items[itemType];
        shadow.sprite = GameManager.singleton.itemShadows[itemType];
        //决定层级
        sprite.sortingOrder = (int)((transform.position.y - y) * -32f);
        // x1 and y1 are the offset inside a 100-unit chunk. They are pulled into 0..100 because %
        // keeps the sign of the dividend: x = 253 gives 53, and x = -3 gives -3 + 100 = 97.
        float x1 = transform.position.x % 100f;
        if (x1 < 0) { x1 += 100f; }
        float y1 = transform.position.y % 100f;
        if (y1 < 0) { y1 += 100f; }
        // Casting to int truncates toward zero, so negative positions step down one chunk; -3
        // gives 0, which becomes -1. An exact negative multiple of 100, such as -100, already
        // gives -1 with a remainder of 0 above, so it does not step down.
        int chunkX = (int)(transform.position.x / 100f);
        if (transform.position.x < 0 && x1 > 0) { chunkX--; }
        int chunkY = (int)(transform.position.y / 100f);
        if (transform.position.y < 0 && y1 > 0) { chunkY--; }
        // Each chunk holds a grid of 10-unit ground tiles, so the offset divided by 10 picks the
        // tile: 53 gives column 5 and 97 gives column 9. Setting transform.parent keeps the world
        // position, so the item moves and is removed together with that tile.
        transform.parent = GroundManager.singleton.FindChunk(chunkX, chunkY).grounds[(int)(x1 / 10f), (int)(y1 / 10f)].transform;
    }

    /// <summary>
    /// Once y goes below zero nothing in this code raises it again. The fall block therefore runs
    /// only until landing, and every later frame goes straight to the bob.
    /// </summary>
    private void Update()
    {
        if (y >= 0)//如果处于下落
        {
            //计算运动
            yv += Time.deltaTime * 10;
            y -= Time.deltaTime * yv;
            if (y < 0)//下落完毕，创建阴影
            {
                // Landing starts t at 1.5, where Sin(1.5 * PI) is -1, so the bob places the sprite
                // at 0.15 - 0.05 = 0.10. That matches the fall's last height of 0.1 + y with y
                // near 0, so there is no jump. With no return here, the bob runs in this same
                // frame.
                t = 1.5f;
                shadow.color = new Color(1, 1, 1, 0.5f);
            }
            else//下落还未完毕，显示物体
            {
                // Only the sprite child is lifted by y; the item's own transform stays at its
                // ground position.
                sprite.transform.localPosition = Vector3.up * (0.1f + y);
                if (y < 2f)
                {
                    // The shadow fades in over the last 2 units: y = 1 gives alpha 0.25 and y = 0
                    // gives 0.5. At y = 2 both branches give 0, so the fade has no step.
                    shadow.color = new Color(1, 1, 1, 0.5f - y / 4);
                }
                else
                {
                    shadow.color = new Color(1, 1, 1, 0);
                }
                // Returning here skips the pause check and the bob until the item has landed.
                return;
            }
        }
        //已经停止下落
        if (GameManager.singleton.isPaused)
        {
            // While paused, t is held, so the sprite keeps its last bob height.
            return;
        }
        t += Time.deltaTime;
        // Sin(t * PI) repeats every 2 units of t, so taking 2 off keeps t small with no visible
        // jump.
        if (t > 2)
        {
            t -= 2;
        }
        //不断对自己进行sin运动
        sprite.transform.localPosition = Vector3.up * (0.15f + Mathf.Sin(t * Mathf.PI) * 0.05f);
    }

    /// <summary>
    /// Reacts only once the item has landed (y &lt; 0) and has not been taken yet. A case removes
    /// the item only when it changes something, except the pistol, SMG, rifle and shotgun cases,
    /// which always remove it. When a case's condition fails, or itemType has no case, nothing
    /// happens and the item stays for a later touch.
    /// </summary>
    private void OnTriggerEnter2D(Collider2D collision)
    {
        //检测到player，对应进行操作
        if (y < 0 && !isCollected)
        {
            if (collision.CompareTag("Player"))
            {
                // The Player-tagged collider must carry a Player component, whose playerID indexes
                // GameManager.singleton.player.
                int playerID = collision.GetComponent<Player>().playerID;
                switch (itemType)
                {
                    case 0://血包
                        // A health pack is taken only while the player holds none, so a second one
                        // stays on the ground.
                        if (!GameManager.singleton.player[playerID].hasXueBao)
                        {
                            // Destroy is deferred to the end of the frame, so transform.position
                            // is still valid for the popup spawned below.
                            Destroy(gameObject);
                            // The int overload of Random.Range excludes its upper bound, so one of
                            // grab[0] to grab[5] plays; grab needs at least six clips.
                            GameManager.singleton.audioSource.PlayOneShot(GameManager.singleton.grab[Random.Range(0, 6)]);
                            isCollected = true;
                            GameManager.singleton.player[playerID].hasXueBao = true;
                            // The popup is spawned half a unit above the item, and its ShowText
                            // component receives the message.
                            Instantiate(GameManager.singleton.text, transform.position + Vector3.up * 0.5f, Quaternion.Euler(Vector3.zero)).GetComponent<ShowText>().text = "获得 血包*1";
                        }
                        break;
                    case 1://手雷
                        // Grenades add 5 and are clamped to 99, and the popup shows the amount
                        // actually gained: boom 97 becomes 102, then 99, so it shows 2. At 99 the
                        // item stays on the ground.
                        if (GameManager.singleton.player[playerID].gun.boom < 99)
                        {
                            Destroy(gameObject);
                            GameManager.singleton.audioSource.PlayOneShot(GameManager.singleton.grab[Random.Range(0, 6)]);
                            isCollected = true;
                            int boomOSize = GameManager.singleton.player[playerID].gun.boom;
                            GameManager.singleton.player[playerID].gun.boom += 5;
                            if (GameManager.singleton.player[playerID].gun.boom > 99)
                            {
                                GameManager.singleton.player[playerID].gun.boom = 99;
                            }
                            Instantiate(GameManager.singleton.text, transform.position + Vector3.up * 0.5f, Quaternion.Euler(Vector3.zero)).GetComponent<ShowText>().text = "获得 手雷*" + (GameManager.singleton.player[playerID].gun.boom - boomOSize).ToString();
                        }
                        break;
                    case 2://油桶
                        // Drums use the same add-5, clamp-to-99 rule: drum 96 becomes 99 and the
                        // popup shows 3.
                        if (GameManager.singleton.player[playerID].drum < 99)
                        {
                            Destroy(gameObject);
                            GameManager.singleton.audioSource.PlayOneShot(GameManager.singleton.grab[Random.Range(0, 6)]);
                            isCollected = true;
                            int drumOSize = GameManager.singleton.player[playerID].drum;
                            GameManager.singleton.player[playerID].drum += 5;
                            if (GameManager.singleton.player[playerID].drum > 99)
                            {
                                GameManager.singleton.player[playerID].drum = 99;
                            }
                            Instantiate(GameManager.singleton.text, transform.position + Vector3.up * 0.5f, Quaternion.Euler(Vector3.zero)).GetComponent<ShowText>().text = "获得 油桶*" + (GameManager.singleton.player[playerID].drum - drumOSize).ToString();
                        }
                        break;
                    case 3://手枪
                        // Index 0 in the gun arrays is the pistol. An owned pistol climbs a
                        // magazine ladder. Below 15, the magazine becomes 15, is filled, and gains
                        // 30 reserve rounds. Below 20, it becomes 20 and gains 40. At 20 or more
                        // only the popup appears.
                        int pistol = 0;
                        if (GameManager.singleton.player[playerID].gun.ableToUse[pistol])
                        {
                            if (GameManager.singleton.player[playerID].gun.bulletMax[pistol] < 15)
                            {
                                Destroy(gameObject);
                                GameManager.singleton.audioSource.PlayOneShot(GameManager.singleton.grab[Random.Range(0, 6)]);
                                isCollected = true;
                                GameManager.singleton.player[playerID].gun.bulletMax[pistol] = 15;
                                GameManager.singleton.player[playerID].gun.bulletCount[pistol] = 15;
                                GameManager.singleton.player[playerID].gun.bulletLeft[pistol] += 30;
                                // Reserve rounds are capped at 999 after every addition.
                                if (GameManager.singleton.player[playerID].gun.bulletLeft[pistol] > 999)
                                {
                                    GameManager.singleton.player[playerID].gun.bulletLeft[pistol] = 999;
                                }
                                Instantiate(GameManager.singleton.text, transform.position + Vector3.up * 0.5f, Quaternion.Euler(Vector3.zero)).GetComponent<ShowText>().text = "获得 手枪加长弹匣";
                            }
                            else if (GameManager.singleton.player[playerID].gun.bulletMax[pistol] < 20)
                            {
                                Destroy(gameObject);
                                GameManager.singleton.audioSource.PlayOneShot(GameManager.singleton.grab[Random.Range(0, 6)]);
                                isCollected = true;
                                GameManager.singleton.player[playerID].gun.bulletMax[pistol] = 20;
                                GameManager.singleton.player[playerID].gun.bulletCount[pistol] = 20;
                                GameManager.singleton.player[playerID].gun.bulletLeft[pistol] += 40;
                                if (GameManager.singleton.player[playerID].gun.bulletLeft[pistol] > 999)
                                {
                                    GameManager.singleton.player[playerID].gun.bulletLeft[pistol] = 999;
                                }
                                Instantiate(GameManager.singleton.text, transform.position + Vector3.up * 0.5f, Quaternion.Euler(Vector3.zero)).GetComponent<ShowText>().text = "获得 手枪弹鼓";
                            }
                            else
                            {
                                // At the top of the ladder the item is still consumed and the
                                // sound still plays, but the player's state is unchanged.
                                Destroy(gameObject);
                                GameManager.singleton.audioSource.PlayOneShot(GameManager.singleton.grab[Random.Range(0, 6)]);
                                isCollected = true;
                                Instantiate(GameManager.singleton.text, transform.position + Vector3.up * 0.5f, Quaternion.Euler(Vector3.zero)).GetComponent<ShowText>().text = "获得 空屁";
                            }
                        }
                        else
                        {
                            // The first pickup unlocks the pistol with 10 loaded and 20 in
                            // reserve, and GunType switches the player to it. bulletMax is left as
                            // it was.
                            Destroy(gameObject);
                            GameManager.singleton.audioSource.PlayOneShot(GameManager.singleton.grab[Random.Range(0, 6)]);
                            isCollected = true;
                            GameManager.singleton.player[playerID].gun.ableToUse[pistol] = true;
                            GameManager.singleton.player[playerID].gun.bulletCount[pistol] = 10;
                            GameManager.singleton.player[playerID].gun.bulletLeft[pistol] = 20;
                            GameManager.singleton.player[playerID].gun.GunType = pistol;
                            Instantiate(GameManager.singleton.text, transform.position + Vector3.up * 0.5f, Quaternion.Euler(Vector3.zero)).GetComponent<ShowText>().text = "获得 手枪(这个文字根本不会出现吧)";
                        }
                        break;
                    case 4://冲锋枪
                        // Same upgrade ladder as the pistol: 40 and then 50.
                        int Smg = 1;
                        if (GameManager.singleton.player[playerID].gun.ableToUse[Smg])
                        {
                            if (GameManager.singleton.player[playerID].gun.bulletMax[Smg] < 40)
                            {
                                Destroy(gameObject);
                                GameManager.singleton.audioSource.PlayOneShot(GameManager.singleton.grab[Random.Range(0, 6)]);
                                isCollected = true;
                                GameManager.singleton.player[playerID].gun.bulletMax[Smg] = 40;
                                GameManager.singleton.player[playerID].gun.bulletCount[Smg] = 40;
                                GameManager.singleton.player[playerID].gun.bulletLeft[Smg] += 80;
                                if (GameManager.singleton.player[playerID].gun.bulletLeft[Smg] > 999)
                                {
                                    GameManager.singleton.player[playerID].gun.bulletLeft[Smg] = 999;
                                }
                                Instantiate(GameManager.singleton.text, transform.position + Vector3.up * 0.5f, Quaternion.Euler(Vector3.zero)).GetComponent<ShowText>().text = "获得 冲锋枪加长弹匣";
                            }
                            else if (GameManager.singleton.player[playerID].gun.bulletMax[Smg] < 50)
                            {
                                Destroy(gameObject);
                                GameManager.singleton.audioSource.PlayOneShot(GameManager.singleton.grab[Random.Range(0, 6)]);
                                isCollected = true;
                                GameManager.singleton.player[playerID].gun.bulletMax[Smg] = 50;
                                GameManager.singleton.player[playerID].gun.bulletCount[Smg] = 50;
                                GameManager.singleton.player[playerID].gun.bulletLeft[Smg] += 100;
                                if (GameManager.singleton.player[playerID].gun.bulletLeft[Smg] > 999)
                                {
                                    GameManager.singleton.player[playerID].gun.bulletLeft[Smg] = 999;
                                }
                                Instantiate(GameManager.singleton.text, transform.position + Vector3.up * 0.5f, Quaternion.Euler(Vector3.zero)).GetComponent<ShowText>().text = "获得 冲锋枪弹鼓";
                            }
                            else
                            {
                                Destroy(gameObject);
                                GameManager.singleton.audioSource.PlayOneShot(GameManager.singleton.grab[Random.Range(0, 6)]);
                                isCollected = true;
                                Instantiate(GameManager.singleton.text, transform.position + Vector3.up * 0.5f, Quaternion.Euler(Vector3.zero)).GetComponent<ShowText>().text = "获得 空屁";
                            }
                        }
                        else
                        {
                            // The first SMG pickup loads 30 with 60 in reserve and switches the
                            // player to it.
                            Destroy(gameObject);
                            GameManager.singleton.audioSource.PlayOneShot(GameManager.singleton.grab[Random.Range(0, 6)]);
                            isCollected = true;
                            GameManager.singleton.player[playerID].gun.ableToUse[Smg] = true;
                            GameManager.singleton.player[playerID].gun.bulletCount[Smg] = 30;
                            GameManager.singleton.player[playerID].gun.bulletLeft[Smg] = 60;
                            GameManager.singleton.player[playerID].gun.GunType = Smg;
                            Instantiate(GameManager.singleton.text, transform.position + Vector3.up * 0.5f, Quaternion.Euler(Vector3.zero)).GetComponent<ShowText>().text = "获得 冲锋枪";
                        }
                        break;
                    case 5://步枪
                        // Rifle ladder at index 2: 25 with 50 reserve, then 30 with 60. Unlocking
                        // gives 20 loaded and 40 in reserve.
                        int Rifle = 2;
                        if (GameManager.singleton.player[playerID].gun.ableToUse[Rifle])
                        {
                            if (GameManager.singleton.player[playerID].gun.bulletMax[Rifle] < 25)
                            {
                                Destroy(gameObject);
                                GameManager.singleton.audioSource.PlayOneShot(GameManager.singleton.grab[Random.Range(0, 6)]);
                                isCollected = true;
                                GameManager.singleton.player[playerID].gun.bulletMax[Rifle] = 25;
                                GameManager.singleton.player[playerID].gun.bulletCount[Rifle] = 25;
                                GameManager.singleton.player[playerID].gun.bulletLeft[Rifle] += 50;
                                if (GameManager.singleton.player[playerID].gun.bulletLeft[Rifle] > 999)
                                {
                                    GameManager.singleton.player[playerID].gun.bulletLeft[Rifle] = 999;
                                }
                                Instantiate(GameManager.singleton.text, transform.position + Vector3.up * 0.5f, Quaternion.Euler(Vector3.zero)).GetComponent<ShowText>().text = "获得 步枪加长弹匣";
                            }
                            else if (GameManager.singleton.player[playerID].gun.bulletMax[Rifle] < 30)
                            {
                                Destroy(gameObject);
                                GameManager.singleton.audioSource.PlayOneShot(GameManager.singleton.grab[Random.Range(0, 6)]);
                                isCollected = true;
                                GameManager.singleton.player[playerID].gun.bulletMax[Rifle] = 30;
                                GameManager.singleton.player[playerID].gun.bulletCount[Rifle] = 30;
                                GameManager.singleton.player[playerID].gun.bulletLeft[Rifle] += 60;
                                if (GameManager.singleton.player[playerID].gun.bulletLeft[Rifle] > 999)
                                {
                                    GameManager.singleton.player[playerID].gun.bulletLeft[Rifle] = 999;
                                }
                                Instantiate(GameManager.singleton.text, transform.position + Vector3.up * 0.5f, Quaternion.Euler(Vector3.zero)).GetComponent<ShowText>().text = "获得 步枪弹鼓";
                            }
                            else
                            {
                                Destroy(gameObject);
                                GameManager.singleton.audioSource.PlayOneShot(GameManager.singleton.grab[Random.Range(0, 6)]);
                                isCollected = true;
                                Instantiate(GameManager.singleton.text, transform.position + Vector3.up * 0.5f, Quaternion.Euler(Vector3.zero)).GetComponent<ShowText>().text = "获得 空屁";
                            }
                        }
                        else
                        {
                            Destroy(gameObject);
                            GameManager.singleton.audioSource.PlayOneShot(GameManager.singleton.grab[Random.Range(0, 6)]);
                            isCollected = true;
                            GameManager.singleton.player[playerID].gun.ableToUse[Rifle] = true;
                            GameManager.singleton.player[playerID].gun.bulletCount[Rifle] = 20;
                            GameManager.singleton.player[playerID].gun.bulletLeft[Rifle] = 40;
                            GameManager.singleton.player[playerID].gun.GunType = Rifle;
                            Instantiate(GameManager.singleton.text, transform.position + Vector3.up * 0.5f, Quaternion.Euler(Vector3.zero)).GetComponent<ShowText>().text = "获得 步枪";
                        }
                        break;
                    case 6://霰弹枪
                        // Shotgun ladder at index 3: 8 with 16 reserve, then 10 with 20. Unlocking
                        // gives 5 loaded and 10 in reserve.
                        int Shotgun = 3;
                        if (GameManager.singleton.player[playerID].gun.ableToUse[Shotgun])
                        {
                            if (GameManager.singleton.player[playerID].gun.bulletMax[Shotgun] < 8)
                            {
                                Destroy(gameObject);
                                GameManager.singleton.audioSource.PlayOneShot(GameManager.singleton.grab[Random.Range(0, 6)]);
                                isCollected = true;
                                GameManager.singleton.player[playerID].gun.bulletMax[Shotgun] = 8;
                                GameManager.singleton.player[playerID].gun.bulletCount[Shotgun] = 8;
                                GameManager.singleton.player[playerID].gun.bulletLeft[Shotgun] += 16;
                                if (GameManager.singleton.player[playerID].gun.bulletLeft[Shotgun] > 999)
                                {
                                    GameManager.singleton.player[playerID].gun.bulletLeft[Shotgun] = 999;
                                }
                                Instantiate(GameManager.singleton.text, transform.position + Vector3.up * 0.5f, Quaternion.Euler(Vector3.zero)).GetComponent<ShowText>().text = "获得 霰弹枪加长弹匣";
                            }
                            else if (GameManager.singleton.player[playerID].gun.bulletMax[Shotgun] < 10)
                            {
                                Destroy(gameObject);
                                GameManager.singleton.audioSource.PlayOneShot(GameManager.singleton.grab[Random.Range(0, 6)]);
                                isCollected = true;
                                GameManager.singleton.player[playerID].gun.bulletMax[Shotgun] = 10;
                                GameManager.singleton.player[playerID].gun.bulletCount[Shotgun] = 10;
                                GameManager.singleton.player[playerID].gun.bulletLeft[Shotgun] += 20;
                                if (GameManager.singleton.player[playerID].gun.bulletLeft[Shotgun] > 999)
                                {
                                    GameManager.singleton.player[playerID].gun.bulletLeft[Shotgun] = 999;
                                }
                                Instantiate(GameManager.singleton.text, transform.position + Vector3.up * 0.5f, Quaternion.Euler(Vector3.zero)).GetComponent<ShowText>().text = "获得 霰弹枪弹鼓";
                            }
                            else
                            {
                                Destroy(gameObject);
                                GameManager.singleton.audioSource.PlayOneShot(GameManager.singleton.grab[Random.Range(0, 6)]);
                                isCollected = true;
                                Instantiate(GameManager.singleton.text, transform.position + Vector3.up * 0.5f, Quaternion.Euler(Vector3.zero)).GetComponent<ShowText>().text = "获得 空屁";
                            }
                        }
                        else
                        {
                            Destroy(gameObject);
                            GameManager.singleton.audioSource.PlayOneShot(GameManager.singleton.grab[Random.Range(0, 6)]);
                            isCollected = true;
                            GameManager.singleton.player[playerID].gun.ableToUse[Shotgun] = true;
                            GameManager.singleton.player[playerID].gun.bulletCount[Shotgun] = 5;
                            GameManager.singleton.player[playerID].gun.bulletLeft[Shotgun] = 10;
                            GameManager.singleton.player[playerID].gun.GunType = Shotgun;
                            Instantiate(GameManager.singleton.text, transform.position + Vector3.up * 0.5f, Quaternion.Euler(Vector3.zero)).GetComponent<ShowText>().text = "获得 霰弹枪";
                        }
                        break;
                    case 7://机枪
                        // The machine gun at index 4 is only unlocked once; if the player already
                        // has it, the item stays. It gets 200 loaded, and its reserve is not
                        // touched here.
                        if (!GameManager.singleton.player[playerID].gun.ableToUse[4])
                        {
                            Destroy(gameObject);
                            GameManager.singleton.audioSource.PlayOneShot(GameManager.singleton.grab[Random.Range(0, 6)]);
                            isCollected = true;
                            GameManager.singleton.player[playerID].gun.ableToUse[4] = true;
                            GameManager.singleton.player[playerID].gun.bulletCount[4] = 200;
                            GameManager.singleton.player[playerID].gun.GunType = 4;
                            Instantiate(GameManager.singleton.text, transform.position + Vector3.up * 0.5f, Quaternion.Euler(Vector3.zero)).GetComponent<ShowText>().text = "获得 机枪";
                        }
                        break;
                    case 8://冲锋枪子弹
                        int smg = 1;
                        // Ammo boxes need the gun already unlocked and the reserve below 999;
                        // otherwise the item stays. SMG rounds add 100 under the 999 cap: 950
                        // becomes 999 and the popup shows 49.
                        if (GameManager.singleton.player[playerID].gun.ableToUse[smg] && GameManager.singleton.player[playerID].gun.bulletLeft[smg] < 999)
                        {
                            Destroy(gameObject);
                            GameManager.singleton.audioSource.PlayOneShot(GameManager.singleton.grab[Random.Range(0, 6)]);
                            isCollected = true;
                            int smgOSize = GameManager.singleton.player[playerID].gun.bulletLeft[smg];
                            GameManager.singleton.player[playerID].gun.bulletLeft[smg] += 100;
                            if (GameManager.singleton.player[playerID].gun.bulletLeft[smg] > 999)
                            {
                                GameManager.singleton.player[playerID].gun.bulletLeft[smg] = 999;
                            }
                            Instantiate(GameManager.singleton.text, transform.position + Vector3.up * 0.5f, Quaternion.Euler(Vector3.zero)).GetComponent<ShowText>().text = "获得 冲锋枪子弹*" + (GameManager.singleton.player[playerID].gun.bulletLeft[smg] - smgOSize).ToString();
                        }
                        break;
                    case 9://步枪子弹
                        int rifle = 2;
                        // Rifle rounds add 60: 980 becomes 999 and the popup shows 19.
                        if (GameManager.singleton.player[playerID].gun.ableToUse[rifle] && GameManager.singleton.player[playerID].gun.bulletLeft[rifle] < 999)
                        {
                            Destroy(gameObject);
                            GameManager.singleton.audioSource.PlayOneShot(GameManager.singleton.grab[Random.Range(0, 6)]);
                            isCollected = true;
                            int rifleOSize = GameManager.singleton.player[playerID].gun.bulletLeft[rifle];
                            GameManager.singleton.player[playerID].gun.bulletLeft[rifle] += 60;
                            if (GameManager.singleton.player[playerID].gun.bulletLeft[rifle] > 999)
                            {
                                GameManager.singleton.player[playerID].gun.bulletLeft[rifle] = 999;
                            }
                            Instantiate(GameManager.singleton.text, transform.position + Vector3.up * 0.5f, Quaternion.Euler(Vector3.zero)).GetComponent<ShowText>().text = "获得 步枪子弹*" + (GameManager.singleton.player[playerID].gun.bulletLeft[rifle] - rifleOSize).ToString();
                        }
                        break;
                    case 10://霰弹枪子弹
                        int shotgun = 3;
                        // Shotgun rounds add 5: 997 becomes 999 and the popup shows 2.
                        if (GameManager.singleton.player[playerID].gun.ableToUse[shotgun] && GameManager.singleton.player[playerID].gun.bulletLeft[shotgun] < 999)
                        {
                            Destroy(gameObject);
                            GameManager.singleton.audioSource.PlayOneShot(GameManager.singleton.grab[Random.Range(0, 6)]);
                            isCollected = true;
                            int shotgunOSize = GameManager.singleton.player[playerID].gun.bulletLeft[shotgun];
                            GameManager.singleton.player[playerID].gun.bulletLeft[shotgun] += 5;
                            if (GameManager.singleton.player[playerID].gun.bulletLeft[shotgun] > 999)
                            {
                                GameManager.singleton.player[playerID].gun.bulletLeft[shotgun] = 999;
                            }
                            Instantiate(GameManager.singleton.text, transform.position + Vector3.up * 0.5f, Quaternion.Euler(Vector3.zero)).GetComponent<ShowText>().text = "获得 霰弹枪子弹*" + (GameManager.singleton.player[playerID].gun.bulletLeft[shotgun] - shotgunOSize).ToString();
                        }
                        break;
                    case 11://护甲
                        // Armor goes up by one to a limit of 3; at 3 the item stays.
                        if (GameManager.singleton.player[playerID].protect < 3)
                        {
                            Destroy(gameObject);
                            GameManager.singleton.audioSource.PlayOneShot(GameManager.singleton.grab[Random.Range(0, 6)]);
                            isCollected = true;
                            GameManager.singleton.player[playerID].protect++;
                            Instantiate(GameManager.singleton.text, transform.position + Vector3.up * 0.5f, Quaternion.Euler(Vector3.zero)).GetComponent<ShowText>().text = "获得 护甲*1";
                        }
                        break;
                }
            }
        }
    }
}
