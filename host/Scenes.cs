// The scenes Unity would load from the build: 0 title, 1 loading, 2 the game. Each builder makes the
// objects the scene holds out of the game's own classes, with blank placeholder art and sound that
// carry readable names. The driver holds back Awake/OnEnable while a builder runs, so the fields are
// filled first.
using System;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.UI;
using StandIn;

/// <summary>
/// Builds the three scenes that Driver loads by index, using small helpers that create named
/// sprites, clips, child objects, renderers and box colliders. Title and Loading each make a few
/// objects around one script. Game wires the GameManager's fields, a post-processing volume, and
/// prefabs kept under an inactive root. It also builds a player holding a gun and a camera, with
/// the HUD, pause menu and phone controls hung under that camera. The sprite names are what
/// Program's status and look lines print, so renaming them changes that output. The layer constants
/// tie the objects to the collision rules set at the start of Game.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// Layer numbers given to objects and to IgnoreLayerCollision in Game; walls stay on layer 0,
    /// which no rule here exempts.
    /// </summary>
    public const int PlayerLayer = 7, PropLayer = 8, ZombieLayer = 9, BulletLayer = 10, DrumLayer = 11, ItemLayer = 12, ZombieFeetLayer = 13;

    // Open ground in the starting block (chunk 0,0 block 5,5): column 57 in row 53 is never a wall
    // tile nor holds a prop, and the band of rows 50..52 below it is always open.
    public static readonly Vector3 PlayerStart = new Vector3(57.5f, 53.5f);

    public static void Register()
    {
        // Index 0 must be the title, since Program.Start loads scene 0 first; Program.Status
        // treats index 2 as the game.
        Driver.Register(0, Title);
        Driver.Register(1, Loading);
        Driver.Register(2, Game);
    }

    private static Sprite S(string name)
    {
        // Each call makes a new Sprite, so two calls with the same name give two separate objects.
        return new Sprite { name = name };
    }

    private static Sprite[] Sprites(string prefix, int n)
    {
        // Names count up from zero: Sprites("blood_", 3) gives blood_0, blood_1 and blood_2.
        Sprite[] a = new Sprite[n];
        for (int i = 0; i < n; i++)
        {
            a[i] = S(prefix + i);
        }
        return a;
    }

    private static AudioClip A(string name, float length = 0.5f)
    {
        return new AudioClip { name = name, length = length };
    }

    private static AudioClip[] Clips(string prefix, int n)
    {
        AudioClip[] a = new AudioClip[n];
        for (int i = 0; i < n; i++)
        {
            a[i] = A(prefix + i);
        }
        return a;
    }

    // Three clips per gun slot, read as [slot * 3 + 0..2]: prefix_slot_k.
    private static AudioClip[] PerGun(string prefix, int slots)
    {
        // Index i maps to slot i / 3 and clip i % 3: PerGun("shot", 5) gives 15 clips, and index 7
        // is "shot_2_1".
        AudioClip[] a = new AudioClip[slots * 3];
        for (int i = 0; i < a.Length; i++)
        {
            a[i] = A(prefix + "_" + i / 3 + "_" + i % 3);
        }
        return a;
    }

    private static GameObject Child(GameObject parent, string name, float x = 0, float y = 0)
    {
        GameObject go = new GameObject(name);
        // The parent is set without keeping world position, so x and y are relative to the parent.
        go.transform.SetParent(parent.transform, false);
        go.transform.localPosition = new Vector3(x, y);
        return go;
    }

    private static SpriteRenderer R(GameObject go, string sprite)
    {
        SpriteRenderer r = go.AddComponent<SpriteRenderer>();
        // A null name gives a renderer with no sprite.
        r.sprite = sprite == null ? null : S(sprite);
        return r;
    }

    // n renderers on children of go named prefix0.., showing sprite.
    private static SpriteRenderer[] Renderers(GameObject go, string prefix, int n, Sprite sprite)
    {
        SpriteRenderer[] a = new SpriteRenderer[n];
        for (int i = 0; i < n; i++)
        {
            // Each child sits 0.3 units right of the one before (x 0, 0.3, 0.6 for three), and all
            // of them start with the same Sprite object.
            a[i] = Child(go, prefix + i, 0.3f * i).AddComponent<SpriteRenderer>();
            a[i].sprite = sprite;
        }
        return a;
    }

    private static RuntimeAnimatorController Controller(string name, string idle, string run)
    {
        // Idle is added first and the run state second, the run state carrying "Run".
        RuntimeAnimatorController c = new RuntimeAnimatorController { name = name };
        c.states.Add((idle, null, 0.5f));
        c.states.Add((run, "Run", 0.5f));
        return c;
    }

    private static GameObject Solid(GameObject go, int layer, float w, float h)
    {
        go.layer = layer;
        BoxCollider2D box = go.AddComponent<BoxCollider2D>();
        box.size = new Vector2(w, h);
        // Offsetting by half the size puts the box's lower-left corner on the object's origin: a
        // 1x5 wall covers x 0..1 and y 0..5 from where it stands.
        box.offset = new Vector2(w / 2, h / 2);
        return go;
    }

    // Scene 0: the title. Any key after 6 s starts the game (Menu).
    private static void Title()
    {
        GameObject menu = new GameObject("Menu");
        AudioSource start = menu.AddComponent<AudioSource>();
        // Not played on load; the start clip waits for the script to use it.
        start.playOnAwake = false;
        start.clip = A("start", 1.5f);
        R(menu, "title_start").enabled = false;
        menu.AddComponent<Menu>();
        R(new GameObject("1"), "title_1");
        R(new GameObject("2"), "title_2");
    }

    // Scene 1: loading; opens scene 2 after 3.4 s (Load).
    private static void Loading()
    {
        GameObject load = new GameObject("Load");
        R(load, "loading");
        load.AddComponent<Load>();
    }

    // Scene 2: the game.
    private static void Game()
    {
        // Bullets pass through the player, zombies and items.
        Physics2D.IgnoreLayerCollision(BulletLayer, PlayerLayer);
        Physics2D.IgnoreLayerCollision(BulletLayer, ZombieLayer);
        Physics2D.IgnoreLayerCollision(BulletLayer, ItemLayer);
        // Bullets find zombies with their own ray.
        Physics2D.IgnoreLayerCollision(BulletLayer, ZombieFeetLayer);
        // Digit sprites named "0".."9", shared by every counter, so Program's Digits reads numbers
        // straight from the sprite names.
        Sprite[] digits = new Sprite[10];
        for (int i = 0; i < 10; i++)
        {
            digits[i] = S(i.ToString());
        }

        GameObject managerObject = new GameObject("GameManager");
        GameManager gm = managerObject.AddComponent<GameManager>();
        gm.audioSource = managerObject.AddComponent<AudioSource>();
        gm.audioSource.playOnAwake = false;
        gm.deadBGM = Child(managerObject, "DeadBGM").AddComponent<AudioSource>();
        gm.deadBGM.clip = A("dead_bgm", 60f);
        gm.deadBGM.playOnAwake = true;
        // Left disabled with playOnAwake set, so enabling it later is what starts the clip.
        gm.deadBGM.enabled = false;
        // The same value as uiKill.target further down.
        gm.target = 10;
        gm.zombieHead = S("zombie_head");
        gm.zombie2Head = S("zombie2_head");
        gm.bloodS = Sprites("blood_", 9);
        gm.bloodOnFloor = Sprites("blood_floor_", 9);
        gm.bloodOnFloor2 = Sprites("blood_floor2_", 9);
        // Both arrays are 12 long.
        gm.items = Sprites("item_", 12);
        gm.itemShadows = Sprites("item_shadow_", 12);
        gm.walls = Sprites("wall_", 48);
        AudioClip[] shot = PerGun("shot", 5);
        // The five gun slots fill indices 0..14; growing the array to 16 makes room for the
        // special shot at 15.
        Array.Resize(ref shot, 16);
        shot[15] = A("shot_special");
        gm.shot = shot;
        gm.charge = PerGun("charge", 5);
        // Reload clips cover only four slots (12 clips), while shots and charges cover five.
        gm.reload_1 = PerGun("reload_1", 4);
        gm.reload_2 = PerGun("reload_2", 4);
        gm.dryFire = Clips("dryFire_", 3);
        gm.grab = Clips("grab_", 6);
        gm.explod = Clips("explod_", 3);
        gm.walk = Clips("walk_", 4);
        gm.hit = Clips("hit_", 11);
        gm.di = A("di", 0.1f);
        gm.specialSound = A("special", 1f);
        gm.defaltMaterial = new Material("Sprite-Lit-Default");
        gm.zombie2mat = new Material("zombie2");
        gm.zombie2anim = Controller("zombie2", "Zombie2_Idle", "Zombie2_Run");

        // The post-processing volume, whose components the scripts address by position.
        GameObject volumeObject = new GameObject("Volume");
        Volume volume = volumeObject.AddComponent<Volume>();
        volume.profile = new VolumeProfile { name = "profile" };
        // Adding, removing or reordering components or their parameters here moves the positions
        // the scripts read.
        volume.profile.components.Add(new VolumeComponent { name = "Bloom", parameters = { new FloatParameter(0f), new FloatParameter(1f) } });
        volume.profile.components.Add(new VolumeComponent { name = "Vignette", parameters = { new ColorParameter(Color.black), new FloatParameter(0.5f), new FloatParameter(0.2f) } });
        volume.profile.components.Add(new VolumeComponent { name = "ColorAdjustments", parameters = { new FloatParameter(0f) } });
        volume.profile.components.Add(new VolumeComponent { name = "ChromaticAberration", parameters = { new FloatParameter(0.1f) } });
        volume.profile.components.Add(new VolumeComponent { name = "DepthOfField", parameters = { new FloatParameter(0f), new FloatParameter(0f), new FloatParameter(0f), new FloatParameter(0f), new FloatParameter(0f), new FloatParameter(10f) } });
        gm.volume = volume;

        // Prefabs: under an inactive root they never run; their clones do.
        GameObject prefabs = new GameObject("Prefabs");
        // Program.Status tells the zombie prefab from live zombies by this root's name, so
        // renaming it would count the prefab as a zombie.
        prefabs.SetActive(false);

        GameObject zombie = Child(prefabs, "Zombie");
        zombie.tag = "Zombie";
        zombie.layer = ZombieLayer;
        // The body, not the feet: the bullets fly at gun height, half a unit above the shooter's feet.
        CircleCollider2D zombieShape = zombie.AddComponent<CircleCollider2D>();
        zombieShape.radius = 0.3f;
        zombieShape.offset = new Vector2(0f, 0.4f);
        // A trigger, so the raised body does not hold the zombie off the walls; its feet do, as the
        // path grid and the steering rays see them.
        zombieShape.isTrigger = true;
        GameObject zombieFeet = Child(zombie, "Feet");
        zombieFeet.layer = ZombieFeetLayer;
        // The feet use radius 0.2, the same as the player's collider.
        zombieFeet.AddComponent<CircleCollider2D>().radius = 0.2f;
        Rigidbody2D zombieBody = zombie.AddComponent<Rigidbody2D>();
        zombieBody.drag = 10f;
        // Three times the player's mass, with the same drag.
        zombieBody.mass = 3f;
        Zombie z = zombie.AddComponent<Zombie>();
        // The prefab's Zombie starts disabled, which Program.Status reports as not awake.
        z.enabled = false;
        z.rb = zombieBody;
        z.spriteRenderer = R(zombie, "zombie");
        z.anim = zombie.AddComponent<Animator>();
        z.anim.runtimeAnimatorController = Controller("zombie", "Zombie_Idle", "Zombie_Run");
        // Each arm sits 0.1 to the side and 0.45 up, and each hand 0.3 further along in its arm's
        // space.
        z.hand = new[] { R(Child(Child(zombie, "ArmL", -0.1f, 0.45f), "HandL", 0.3f), "zombie_hand"), R(Child(Child(zombie, "ArmR", 0.1f, 0.45f), "HandR", 0.3f), "zombie_hand") };
        // PauseAnim is handed the zombie's own animator.
        zombie.AddComponent<PauseAnim>().animator = z.anim;
        gm.zombie = zombie;

        GameObject blood = Child(prefabs, "Blood");
        R(blood, "blood_0");
        blood.AddComponent<Blood>();
        gm.blood = blood;

        GameObject body = Child(prefabs, "Body");
        body.AddComponent<Body>().spriteRenderer = R(body, "zombie_body");
        gm.body = body;

        GameObject drop = Child(prefabs, "Drop");
        R(drop, "shell");
        drop.AddComponent<Drop>();
        gm.drop = drop;

        GameObject item = Child(prefabs, "Item");
        item.layer = ItemLayer;
        CircleCollider2D itemTrigger = item.AddComponent<CircleCollider2D>();
        itemTrigger.radius = 0.3f;
        itemTrigger.isTrigger = true;
        Item it = item.AddComponent<Item>();
        // Both the item's sprite and its shadow start empty.
        it.sprite = R(Child(item, "Sprite"), null);
        it.shadow = R(Child(item, "Shadow"), null);
        gm.item = item;

        // One Wall stands for a column of five wall tiles above the tile it is placed on.
        GameObject wall = Solid(Child(prefabs, "Wall"), 0, 1f, 5f);
        // Walls stay on layer 0, so bullets still collide with them.
        wall.AddComponent<Wall>().spriteRenderer = R(wall, null);
        gm.wall = wall;

        GameObject drum = Child(prefabs, "Drum");
        drum.tag = "Drum";
        R(drum, "drum");
        // The prefab's Drum script is switched off.
        drum.AddComponent<Drum>().enabled = false;
        // The drum stands on its half-unit cell and reaches past gun height (feet + 0.55), so shots from its row hit it.
        Solid(Child(drum, "DrumCollider"), DrumLayer, 0.5f, 1.1f);
        gm.drumObj = drum;

        GameObject grenade = Child(prefabs, "Grenade");
        R(grenade, "grenade");
        grenade.AddComponent<Boom>();
        gm.boomObject = grenade;

        GameObject gunBoom = Child(prefabs, "GunBoom");
        R(gunBoom, "gun_boom");
        gunBoom.AddComponent<Boom_Gun>();
        gm.gunBoom = gunBoom;

        GameObject bullet = Child(prefabs, "Bullet");
        bullet.layer = BulletLayer;
        Rigidbody2D bulletBody = bullet.AddComponent<Rigidbody2D>();
        // A 0.05-radius collider on a body; the bullet is not stored on the GameManager, only on
        // the gun below.
        bullet.AddComponent<CircleCollider2D>().radius = 0.05f;
        Bullet b = bullet.AddComponent<Bullet>();
        b.rb = bulletBody;
        b.spriteRenderer = R(bullet, "bullet");

        GameObject text = Child(prefabs, "Text");
        text.AddComponent<TextMesh>();
        text.AddComponent<MeshRenderer>();
        // ShowText is the component Program.Watch looks for to report floating texts.
        text.AddComponent<ShowText>();
        gm.text = text;

        GameObject heal = Child(prefabs, "HealParticle");
        Health health = heal.AddComponent<Health>();
        health.spriteRenderer = R(heal, "heal_0");
        health.sprite = S("heal_1");
        gm.health_li = heal;

        GameObject specialBullet = Child(prefabs, "SpecialBullet");
        R(specialBullet, "special_bullet");
        specialBullet.AddComponent<Special>();
        gm.specialBullet = specialBullet;

        GameObject lit = Child(prefabs, "Lit");
        R(lit, "lamp_light");
        gm.lit = lit;

        GameObject boomLit = Child(prefabs, "BoomLit");
        R(boomLit, "boom_light");
        gm.boomLit = boomLit;

        // Props fill a tile (things 0..8) or lie two tiles long (thing 9).
        gm.things = new GameObject[10];
        for (int i = 0; i < 10; i++)
        {
            // Props 0..8 get a 1x1 box; prop 9 gets 2x0.5.
            GameObject thing = Solid(Child(prefabs, "Thing_" + i), PropLayer, i < 9 ? 1f : 2f, i < 9 ? 1f : 0.5f);
            R(thing, "thing_" + i);
            Layer layer = thing.AddComponent<Layer>();
            // Props set destroyNow; the player's Layer below leaves it at its default.
            layer.destroyNow = true;
            gm.things[i] = thing;
        }

        // The player, its gun, camera, special weapon and the HUD that rides on the camera.
        GameObject playerObject = new GameObject("Player");
        playerObject.tag = "Player";
        playerObject.layer = PlayerLayer;
        playerObject.transform.position = PlayerStart;
        Player player = playerObject.AddComponent<Player>();
        player.rb = playerObject.AddComponent<Rigidbody2D>();
        player.rb.drag = 10f;
        player.rb.mass = 1f;
        // The player's collider matches the zombies' feet, radius 0.2.
        playerObject.AddComponent<CircleCollider2D>().radius = 0.2f;
        player.sr = R(playerObject, "player");
        player.anim = playerObject.AddComponent<Animator>();
        player.anim.runtimeAnimatorController = Controller("player", "Player_Idle", "Player_Run");
        player.audioSource = playerObject.AddComponent<AudioSource>();
        player.audioSource.playOnAwake = false;
        playerObject.AddComponent<Layer>();
        player.speed = 20f;
        player.HP = 6;
        player.volume = volume;
        player.dead = S("player_dead");
        player.head = S("player_head");
        // A one-element array; Program.Status reads player[0].
        gm.player = new[] { player };

        // The gun sits 0.5 above the player's feet, the gun height the zombie and drum colliders
        // are sized for.
        GameObject gunObject = Child(playerObject, "Gun", 0f, 0.5f);
        Gun gun = gunObject.AddComponent<Gun>();
        gun.audioSource = gunObject.AddComponent<AudioSource>();
        gun.audioSource.playOnAwake = false;
        gun.spriteRenderer = R(Child(gunObject, "GunSprite", -0.2f), "gun_0");
        gun.lit = Child(gunObject, "GunLit");
        R(gun.lit, "muzzle_light");
        gun.lit.SetActive(false);
        gun.bullet = bullet;
        gun.drop = drop;
        // Every per-slot gun array is five long and indexed by slot, so their lengths must match;
        // only slot 0 is usable at the start, with 10 rounds loaded.
        gun.bulletCount = new[] { 10, 0, 0, 0, 0 };
        gun.bulletLeft = new[] { 114514, 0, 0, 0, 0 };
        gun.bulletMax = new[] { 10, 30, 20, 5, 200 };
        gun.ableToUse = new[] { true, false, false, false, false };
        gun.sprites = new[] { S("gun_0"), S("gun_1"), S("gun_2"), S("gun_3"), S("gun_4") };
        gun.gunPos = new[] { new Vector3(-0.2f, 0), new Vector3(-0.25f, 0), new Vector3(-0.3f, 0), new Vector3(-0.3f, 0), new Vector3(-0.3f, 0) };
        gun.bulletPos = new[] { new Vector3(-0.25f, 0.05f), new Vector3(-0.35f, 0.05f), new Vector3(-0.45f, 0.05f), new Vector3(-0.45f, 0.05f), new Vector3(-0.5f, 0.05f) };
        gun.dropPos = new[] { new Vector3(0, 0.05f), new Vector3(0, 0.05f), new Vector3(0.05f, 0.05f), new Vector3(0.05f, 0.05f), new Vector3(0.1f, 0.05f) };
        gun.reloadPos = new[] { new Vector3(0, -0.1f), new Vector3(-0.05f, -0.1f), new Vector3(-0.1f, -0.1f), new Vector3(-0.1f, -0.1f), new Vector3(-0.1f, -0.1f) };
        gun.specialBullet = S("special_bullet");
        gun.specialDrop = S("shotgun_shell");
        gun.drop0 = S("magazine_0");
        gun.drop1 = S("magazine_1");
        gun.drop2 = S("magazine_2");
        player.gun = gun;

        GameObject special = Child(playerObject, "SpecialGun", 0f, 0.5f);
        R(special, "special_gun");
        Child(special, "Special", -0.3f);
        special.SetActive(false);
        player.special = special;

        // The camera is a child of the player, so it follows the player; everything hung under it
        // is skipped by Program.Look.
        GameObject cameraObject = Child(playerObject, "Main Camera", 0f, 0.5f);
        cameraObject.tag = "MainCamera";
        Camera cam = cameraObject.AddComponent<Camera>();
        // Half the visible height, which Program.Look uses as its vertical bound.
        cam.orthographicSize = 5f;
        player.cam = cam;
        gm.cam = cam;

        GameObject deadMenu = Child(cameraObject, "DeadMenu");
        R(Child(deadMenu, "ReTry"), "retry").gameObject.AddComponent<UI_ReTry>();
        deadMenu.SetActive(false);
        player.deadMenu = deadMenu;

        // The HUD is placed 8 left and 4.5 up from the camera, near the top-left of the view.
        GameObject hud = Child(cameraObject, "UI", -8f, 4.5f);
        UI ui = hud.AddComponent<UI>();
        ui.a = Child(hud, "UI_Gun_0").AddComponent<UI_Gun_0>();
        ui.a.sprite = digits;
        ui.a.spriteRenderer = Renderers(ui.a.gameObject, "Digit", 3, digits[0]);
        // Renderers 0..2 are digits, 3 is the icon and 4 the reload marker; Program.Status reads
        // index 4.
        Array.Resize(ref ui.a.spriteRenderer, 5);
        ui.a.spriteRenderer[3] = R(Child(ui.a.gameObject, "Icon", 1f), "pistol");
        ui.a.spriteRenderer[4] = R(Child(ui.a.gameObject, "Reloading", 1.3f), "reloading");
        ui.a.spriteRenderer[4].enabled = false;
        ui.b = Child(hud, "UI_Gun_1").AddComponent<UI_Gun_1>();
        ui.b.sprite = new Sprite[14];
        // Sprites 0..9 are the digits and 10..13 the weapon icons.
        Array.Copy(digits, ui.b.sprite, 10);
        ui.b.sprite[10] = S("pistol");
        ui.b.sprite[11] = S("smg");
        ui.b.sprite[12] = S("rifle");
        ui.b.sprite[13] = S("shotgun");
        ui.b.spriteRenderer = Renderers(ui.b.gameObject, "Digit", 6, digits[0]);
        // Renderers 0..5 are two three-digit counts, 6 the icon and 7 the reload marker; Status
        // prints 6's sprite name and tests 7.
        Array.Resize(ref ui.b.spriteRenderer, 8);
        ui.b.spriteRenderer[6] = R(Child(ui.b.gameObject, "Icon", 2f), "smg");
        ui.b.spriteRenderer[7] = R(Child(ui.b.gameObject, "Reloading", 2.3f), "reloading");
        ui.b.spriteRenderer[7].enabled = false;
        // UI_Gun_1 and UI_Gun_2 start inactive, so at first Status takes the ammo from UI_Gun_0.
        ui.b.gameObject.SetActive(false);
        ui.c = Child(hud, "UI_Gun_2").AddComponent<UI_Gun_2>();
        ui.c.sprite = digits;
        ui.c.spriteRenderer = Renderers(ui.c.gameObject, "Digit", 3, digits[0]);
        Array.Resize(ref ui.c.spriteRenderer, 4);
        ui.c.spriteRenderer[3] = R(Child(ui.c.gameObject, "Icon", 1f), "machine_gun");
        ui.c.gameObject.SetActive(false);

        UI_Boom uiBoom = Child(hud, "UI_Boom", 0f, -0.6f).AddComponent<UI_Boom>();
        uiBoom.sprite = digits;
        uiBoom.spriteRenderer = Renderers(uiBoom.gameObject, "Digit", 3, digits[0]);
        // The third renderer shows the icon; Status reads only the first two.
        uiBoom.spriteRenderer[2].sprite = S("grenade_icon");
        UI_Drum uiDrum = Child(hud, "UI_Drum", 0f, -1.2f).AddComponent<UI_Drum>();
        uiDrum.sprite = digits;
        uiDrum.spriteRenderer = Renderers(uiDrum.gameObject, "Digit", 3, digits[0]);
        uiDrum.spriteRenderer[2].sprite = S("drum_icon");
        UI_Health uiHealth = Child(hud, "UI_Health", 3f).AddComponent<UI_Health>();
        // Six hp pips, matching player.HP; the three armour pips start disabled, so Status first
        // shows "armour 0".
        uiHealth.h = Renderers(uiHealth.gameObject, "HP", 6, S("hp_pip"));
        uiHealth.p = Renderers(Child(uiHealth.gameObject, "Armour", 0f, -0.4f), "P", 3, S("armour_pip"));
        foreach (SpriteRenderer pip in uiHealth.p)
        {
            pip.enabled = false;
        }
        GameObject killObject = Child(hud, "UI_Kill", 8f);
        UI_Kill uiKill = killObject.AddComponent<UI_Kill>();
        uiKill.animator = killObject.AddComponent<Animator>();
        uiKill.sprite = digits;
        uiKill.spriteRenderer = Renderers(killObject, "Digit", 2, digits[0]);
        uiKill.target = 10;
        GameObject scoreObject = Child(hud, "UI_Score", 12f);
        scoreObject.AddComponent<UI_Score>().score = scoreObject.AddComponent<Text>();
        GameObject pack = Child(hud, "UI_ZhiShiXueBao", 5f, -0.6f);
        UI_ZhiShiXueBao packIndicator = pack.AddComponent<UI_ZhiShiXueBao>();
        packIndicator.spriteRenderer = R(pack, "blood_pack");
        // Grey rather than white, so Status reports "pack off" at the start.
        packIndicator.spriteRenderer.color = new Color(0.5f, 0.5f, 0.5f, 1f);

        // The pause menu with its help pages.
        GameObject pause = Child(cameraObject, "Pause");
        R(Child(pause, "Continue", 0f, 1f), "continue").gameObject.AddComponent<UI_Continue>();
        R(Child(pause, "Exit", 0f, -1f), "exit").gameObject.AddComponent<UI_Exit>();
        GameObject help = Child(pause, "Help");
        R(help, "help");
        UI_Help helpButton = help.AddComponent<UI_Help>();
        gm.h1 = Child(pause, "h1");
        gm.h2 = Child(pause, "h2");
        gm.h3 = Child(pause, "h3");
        // The Help button points to h1, Next1 on h1 to h2 and Next2 on h2 to h3; each UI_Help gets
        // its own page as self.
        helpButton.help = gm.h1;
        helpButton.self = help;
        GameObject[] pages = { gm.h1, gm.h2, gm.h3 };
        for (int i = 0; i < 3; i++)
        {
            R(pages[i], "help_" + (i + 1));
            if (i < 2)
            {
                UI_Help next = R(Child(pages[i], "Next" + (i + 1), 3f, -3f), "next").gameObject.AddComponent<UI_Help>();
                next.help = pages[i + 1];
                next.self = pages[i];
            }
            // All three pages start hidden, as does the pause menu itself.
            pages[i].SetActive(false);
        }
        pause.SetActive(false);
        gm.pause = pause;

        // The phone controls: two sticks placed in the bottom corners and seven buttons.
        GameObject phone = Child(cameraObject, "PhoneInput");
        gm.phoneMove = Child(phone, "PhoneMove").AddComponent<SimpleTouchController>();
        gm.phoneMove.gameObject.AddComponent<UI_Fitter>().pos = new Vector2(-1, -1);
        gm.phoneForward = Child(phone, "PhoneForward").AddComponent<SimpleTouchController>();
        gm.phoneForward.gameObject.AddComponent<UI_Fitter>().pos = new Vector2(1, -1);
        string[] buttons = { "PhoneReload", "PhoneNext", "PhonePrevious", "PhoneGrenade", "PhoneSpecial", "PhoneHeal", "PhoneDrum" };
        for (int i = 0; i < buttons.Length; i++)
        {
            // A copy per pass, so each listener captures its own index; capturing i directly would
            // give every button the final value, 7.
            int type = i;
            // Buttons stack from y -1 in steps of 0.6, so the seventh sits at y 2.6.
            R(Child(phone, buttons[i], 7f, -1f + 0.6f * i), buttons[i]).gameObject.AddComponent<Button>().onClick.AddListener(() => gm.PhoneInput(type));
        }
        // The phone controls start hidden.
        phone.SetActive(false);
        gm.phoneInput = phone;

        GameObject ground = new GameObject("GroundManager");
        // The 38 ground sprites are passed as a list.
        ground.AddComponent<GroundManager>().groundSprite = new System.Collections.Generic.List<Sprite>(Sprites("ground_", 38));
    }
}
