// Jobs 1 to 9 of DESIGN.md, each played through the real scenes of host/Scenes.cs.
using System.Linq;
using StandIn;
using UnityEngine;
using Xunit;

public class TitleWorldAndWeaponJobTests
{
    // Job 1: after 6 s any key plays the start sound, removes 1 and 2 and opens loading, which opens the game.
    [Fact]
    public void TitleAnyKeyAfterSixSecondsOpensLoadingThenGame()
    {
        Play.Title();
        Driver.Step(280);
        Play.Hold(KeyCode.Space, 1);
        Assert.Equal(0, Driver.Scene);
        Assert.NotNull(Driver.FindAny("1"));
        Driver.Step(30);
        Driver.Sounds.Clear();
        Play.Hold(KeyCode.Space, 1);
        Assert.Equal(1, Driver.Scene);
        Assert.Equal(new[] { "start" }, Driver.Sounds);
        Assert.Null(Driver.FindAny("1"));
        Assert.Null(Driver.FindAny("2"));
        Assert.True(Driver.FindAny("Menu").GetComponent<SpriteRenderer>().enabled);
        Driver.Step(80);
        Assert.Null(Driver.FindAny("Menu"));
        Driver.Step(100);
        Assert.Equal(2, Driver.Scene);
        Assert.NotNull(GameManager.singleton);
        Play.NoErrors();
    }

    // Job 2: loading opens the game after 3.4 s and fades itself out over it.
    [Fact]
    public void LoadingOpensGameAfterThreeSecondsAndFadesOut()
    {
        Play.Title();
        Driver.Load(1);
        Driver.Step(165);
        Assert.Equal(1, Driver.Scene);
        Driver.Step(10);
        Assert.Equal(2, Driver.Scene);
        SpriteRenderer loading = Driver.FindAny("Load").GetComponent<SpriteRenderer>();
        Assert.InRange(loading.color.a, 0.5f, 0.99f);
        Driver.Step(60);
        Assert.Null(Driver.FindAny("Load"));
        Play.NoErrors();
    }

    // Jobs 1 and 2: Esc quits from the title and from the loading screen.
    [Fact]
    public void EscQuitsTitleAndLoading()
    {
        Play.Title();
        Driver.Step(10);
        Play.Hold(KeyCode.Escape, 1);
        Assert.True(Driver.Quit);
        Play.Title();
        Driver.Load(1);
        Driver.Step(10);
        Assert.False(Driver.Quit);
        Play.Hold(KeyCode.Escape, 1);
        Assert.True(Driver.Quit);
        Play.NoErrors();
    }

    // Job 3: the 3x3 chunks follow the camera; near blocks are built once (+100 each) and hidden when far; walls fade.
    [Fact]
    public void WorldFollowsCameraBuildsBlocksOnceAndFadesWalls()
    {
        GameManager gm = Play.Game();
        GroundManager world = GroundManager.singleton;
        Ground start = world.transform.Find("Chunk_0,0").Find("Block_Ready_5,5").GetComponent<Ground>();
        Assert.Equal(12, Driver.All<Ground>().Count(g => g.hasBegan));
        Assert.Equal(1200, gm.score);
        Assert.DoesNotContain(Driver.All<Zombie>(), z => z.transform.parent == start.transform);
        Wall wall = Driver.All<Wall>().First(w => w.y == 44); // a wall ten rows below the camera
        Assert.Equal(0.2f, wall.spriteRenderer.color.a);
        GameObject[] tenthRows = Driver.Objects.Where(o => o.name == "Wall(Clone)" && o.GetComponent<Wall>() == null).ToArray();
        Assert.NotEmpty(tenthRows); // they drop their Wall script, with no overlays or lamps
        Assert.All(tenthRows, o => Assert.Equal(0, o.transform.childCount));
        Play.Player.transform.position = new Vector3(157.5f, 53.5f);
        Driver.Step(2);
        Assert.Equal(new Vector2Int(1, 0), world.nowPos);
        Assert.NotNull(world.transform.Find("Chunk_2,1"));
        Assert.Null(world.transform.Find("Chunk_-1,0"));
        Assert.Equal(2400, gm.score);
        Assert.False(start.gameObject.activeSelf);
        Transform far = world.transform.Find("Chunk_1,0").Find("Block_Ready_5,5");
        Assert.True(Driver.Objects.Count(o => o.transform.parent == far && o.name == "GroundSprite") >= 100);
        Play.Player.transform.position = new Vector3(57.5f, 39.5f);
        Driver.Step(2);
        Assert.True(wall.gameObject.activeInHierarchy);
        Assert.Equal(1f, wall.spriteRenderer.color.a);
        Assert.Equal(2800, gm.score);
        Play.NoErrors();
    }

    // Job 4: WASD, the phone stick and the gamepad stick move the player; a wall stops it (it slides along); the camera leads; steps wake and sound.
    [Fact]
    public void MoveByKeysStickAndPadStopsAtWallsWakesZombies()
    {
        GameManager gm = Play.Game();
        Player p = Play.Player;
        Zombie sleeper = Object.Instantiate(gm.zombie, new Vector3(55.5f, 50f), Quaternion.identity).GetComponent<Zombie>();
        sleeper.New(); // asleep, as the blocks lay them
        Driver.Key(KeyCode.A, true);
        Driver.Step(40);
        Assert.InRange(p.cam.transform.position.x - p.transform.position.x, -1f, -0.2f);
        Driver.Key(KeyCode.A, false);
        Assert.InRange(p.transform.position.x, 55.5f, 56.5f);
        Assert.False(sleeper.enabled);
        Driver.Sounds.Clear();
        Driver.Touch(Driver.FindAny("PhoneMove"), 0, -100);
        Driver.Step(30);
        Assert.True(sleeper.enabled);
        Object.Destroy(sleeper.gameObject); // awake, it would come and stand in the player's way
        Driver.Step(120);
        Driver.Lift(Driver.FindAny("PhoneMove"));
        Assert.InRange(p.transform.position.y, 49.1f, 49.3f); // the wall below tops at y 49
        Assert.Contains(Driver.Sounds, s => s.StartsWith("walk_"));
        Play.Hold(KeyCode.D, 40);
        Assert.True(p.transform.position.x > 57.1f); // slides along the wall, past the joint of two wall tiles at x 57
        Driver.Axis("Vertical", 1);
        Driver.Step(50);
        Assert.True(p.transform.position.y > 50.2f);
        Play.NoErrors();
    }

    // Job 5: the aim stick pushed to its edge fires; bullets pierce two, knock back and wound; kills score, count, leave a body and a head; shells drop.
    [Fact]
    public void AimStickFiresPiercingBulletsThatWoundAndKill()
    {
        GameManager gm = Play.Game();
        Gun gun = Play.Player.gun;
        Zombie[] line = { Play.Zombie(new Vector3(57.5f, 56f)), Play.Zombie(new Vector3(57.5f, 57f)), Play.Zombie(new Vector3(57.5f, 58f)) };
        Driver.Sounds.Clear();
        Driver.Touch(Driver.FindAny("PhoneForward"), 0, 100);
        Driver.Step(3);
        Assert.Equal(9, gun.bulletCount[0]);
        Assert.Contains(Driver.Sounds, s => s.StartsWith("shot_0_"));
        Assert.Equal(new[] { 5, 5, 10 }, line.Select(z => z.hp));
        Assert.True(line[0].transform.position.y > 56.02f);
        Assert.Single(Driver.All<Drop>(), d => !d.isHead && d.transform.root.name != "Prefabs");
        int score = gm.score;
        Driver.Step(25);
        Driver.Lift(Driver.FindAny("PhoneForward"));
        Assert.Equal(8, gun.bulletCount[0]);
        Assert.False(line[0] || line[1]);
        Assert.Equal(10, line[2].hp);
        Assert.Equal(score + 200, gm.score);
        Assert.Equal(2, gm.kill[0]);
        Assert.Equal(2, Driver.All<Body>().Count(b => b.transform.root.name != "Prefabs"));
        Assert.Equal(2, Driver.All<Drop>().Count(d => d.isHead));
        Play.NoErrors();
    }

    // Job 5: the gamepad stick and Fire shoot one round a shot; an empty magazine clicks and shoots nothing.
    [Fact]
    public void GamepadFireTakesOneRoundAndEmptyGunClicks()
    {
        Play.Game();
        Gun gun = Play.Player.gun;
        Zombie zombie = Play.Zombie(new Vector3(57.5f, 51.5f));
        gun.bulletCount[0] = 1;
        Driver.Sounds.Clear();
        Driver.Axis("v2", -1);
        Driver.Axis("Fire", 1);
        Driver.Step(3);
        Assert.Equal(0, gun.bulletCount[0]);
        Assert.Equal(5, zombie.hp);
        Driver.Step(30);
        Assert.Equal(0, gun.bulletCount[0]);
        Assert.Equal(new[] { "shot_0", "dryFir" }, Driver.Sounds.Where(s => s.StartsWith("dryFire_") || s.StartsWith("shot_")).Select(s => s.Substring(0, 6)));
        Assert.DoesNotContain(Driver.All<Bullet>(), b => b.transform.root.name != "Prefabs");
        Assert.Equal(5, zombie.hp);
        Play.NoErrors();
    }

    // Job 6: R, the phone button and joystick 2 reload from the reserve; the pistol's reserve never runs out.
    [Fact]
    public void ReloadByKeyPhoneAndPadRefillsFromReserve()
    {
        Play.Game();
        Gun gun = Play.Player.gun;
        gun.bulletCount[0] = 3;
        gun.bulletLeft[0] = 0;
        Play.Hold(KeyCode.R, 1);
        Assert.True(gun.isReloading);
        Driver.Step(100);
        Assert.False(gun.isReloading);
        Assert.Equal(10, gun.bulletCount[0]);
        Assert.Equal(114514 - 7, gun.bulletLeft[0]);
        gun.ableToUse[1] = true;
        gun.GunType = 1;
        gun.bulletCount[1] = 5;
        gun.bulletLeft[1] = 10;
        Driver.Click(Driver.FindAny("PhoneReload"));
        Driver.Step(100);
        Assert.Equal(15, gun.bulletCount[1]);
        Assert.Equal(0, gun.bulletLeft[1]);
        Driver.Click(Driver.FindAny("PhoneReload"));
        Driver.Step(2);
        Assert.False(gun.isReloading);
        gun.ableToUse[2] = true;
        gun.GunType = 2;
        gun.bulletLeft[2] = 50;
        Play.Hold(KeyCode.JoystickButton2, 1);
        Driver.Step(100);
        Assert.Equal(20, gun.bulletCount[2]);
        Assert.Equal(30, gun.bulletLeft[2]);
        Play.NoErrors();
    }

    // Job 7: the wheel, the phone buttons and joystick 4/5 step through the unlocked slots only, both ways round.
    [Fact]
    public void SwitchWeaponsByWheelPhoneAndPadAmongUnlockedSlots()
    {
        Play.Game();
        Gun gun = Play.Player.gun;
        gun.ableToUse[1] = true;
        gun.ableToUse[3] = true;
        Assert.Equal(1, Switch(() => Driver.Axis("Mouse ScrollWheel", 1)));
        Assert.Equal(3, Switch(() => Driver.Axis("Mouse ScrollWheel", 1)));
        Assert.Equal(0, Switch(() => Driver.Click(Driver.FindAny("PhoneNext"))));
        Assert.Equal(3, Switch(() => Driver.Click(Driver.FindAny("PhonePrevious"))));
        Assert.Equal(1, Switch(() => Driver.Key(KeyCode.JoystickButton5, true)));
        Driver.Sounds.Clear();
        Assert.Equal(3, Switch(() => Driver.Key(KeyCode.JoystickButton4, true)));
        Assert.Contains(Driver.Sounds, s => s.StartsWith("charge_3_"));
        Assert.Equal("gun_3", gun.spriteRenderer.sprite.name);
        Play.NoErrors();
    }

    // Does one input for a frame, lets it go, waits out the switch's cold and answers the slot in hand.
    private static int Switch(System.Action input)
    {
        input();
        Driver.Step(1);
        Driver.Axis("Mouse ScrollWheel", 0);
        Driver.Key(KeyCode.JoystickButton4, false);
        Driver.Key(KeyCode.JoystickButton5, false);
        Driver.Step(30);
        return Play.Player.gun.GunType;
    }

    // Job 8: the machine gun fires on by itself until empty; the empty gun is a bomb that, thrown, goes off and kills.
    [Fact]
    public void MachineGunFiresItselfEmptyThenThrownBombGoesOff()
    {
        GameManager gm = Play.Game();
        Gun gun = MachineGunInHand(5);
        GameObject stick = Driver.FindAny("PhoneForward");
        Driver.Sounds.Clear();
        Driver.Touch(stick, 100, 0);
        Driver.Step(2);
        Driver.Lift(stick);
        Driver.Step(30);
        Assert.Equal(0, gun.bulletCount[4]);
        Assert.Equal(5, Driver.Sounds.Count(s => s.StartsWith("shot_4_")));
        Boom_Gun bomb = Driver.All<Boom_Gun>().Single(b => b.transform.root.name != "Prefabs");
        Driver.Touch(stick, 100, 0);
        Driver.Step(1);
        Driver.Lift(stick);
        Assert.True(bomb.isThrow);
        Assert.Equal(0, gun.GunType);
        Assert.False(gun.ableToUse[4]);
        Driver.Step(45);
        Assert.True(bomb.transform.position.x > 60f);
        Zombie zombie = Play.Zombie(bomb.transform.position + new Vector3(0.8f, -0.3f));
        int score = gm.score, kills = gm.kill[0];
        Driver.Sounds.Clear();
        Driver.Step(90);
        Assert.False(bomb);
        Assert.False(zombie);
        Assert.True(gm.kill[0] > kills);
        Assert.Equal(score + 50 * (gm.kill[0] - kills), gm.score);
        Assert.Contains(Driver.Sounds, s => s.StartsWith("explod_"));
        Play.NoErrors();
    }

    // Job 8: the bomb held too long goes off in the hand, hurts the player, and the slot is gone.
    [Fact]
    public void MachineGunBombHeldTooLongGoesOffInHandAndSlotIsGone()
    {
        Play.Game();
        Gun gun = MachineGunInHand(1);
        GameObject stick = Driver.FindAny("PhoneForward");
        Driver.Touch(stick, 100, 0);
        Driver.Step(2);
        Driver.Lift(stick);
        Driver.Step(10);
        Boom_Gun bomb = Driver.All<Boom_Gun>().Single(b => b.transform.root.name != "Prefabs");
        Driver.Sounds.Clear();
        Driver.Step(140);
        Assert.True(bomb);
        Driver.Step(15);
        Assert.False(bomb);
        Assert.Contains(Driver.Sounds, s => s.StartsWith("explod_"));
        Assert.Equal(5, Play.Player.HP);
        Assert.Equal(0, gun.GunType);
        Assert.False(gun.ableToUse[4]);
        Driver.Click(Driver.FindAny("PhonePrevious"));
        Driver.Step(30);
        Assert.Equal(0, gun.GunType);
        Play.NoErrors();
    }

    // Unlocks slot 4 with the rounds and takes it up with the phone's previous-weapon button.
    private static Gun MachineGunInHand(int rounds)
    {
        Gun gun = Play.Player.gun;
        gun.ableToUse[4] = true;
        gun.bulletCount[4] = rounds;
        Driver.Click(Driver.FindAny("PhonePrevious"));
        Driver.Step(30);
        Assert.Equal(4, gun.GunType);
        return gun;
    }

    // Job 9: Q throws a grenade along the aim; lying there it lures a zombie, then goes off and kills it for the score.
    [Fact]
    public void GrenadeThrownAlongAimLuresThenKillsForScore()
    {
        GameManager gm = Play.Game();
        Gun gun = Play.Player.gun;
        gun.boom = 2;
        GameObject stick = Driver.FindAny("PhoneForward");
        Driver.Touch(stick, 0, -50);
        Driver.Step(1);
        Play.Hold(KeyCode.Q, 1);
        Driver.Lift(stick);
        Assert.Equal(1, gun.boom);
        Boom grenade = Driver.All<Boom>().Single(b => b.transform.root.name != "Prefabs");
        Driver.Step(40);
        Assert.InRange(grenade.transform.position.y, 50f, 51f);
        Assert.Equal(57.5f, grenade.transform.position.x);
        Zombie zombie = Play.Zombie(grenade.transform.position + new Vector3(-1.2f, -0.4f));
        while (zombie.speed != 30f || zombie.type != 0) // one that heeds lures: a fast one (50) ignores them
        {
            zombie.gameObject.SetActive(false);
            Object.Destroy(zombie.gameObject);
            zombie = Play.Zombie(grenade.transform.position + new Vector3(-1.2f, -0.4f));
        }
        int score = gm.score;
        Driver.Sounds.Clear();
        Driver.Step(85);
        Assert.Same(grenade, zombie.boom);
        Assert.True(zombie.transform.position.x > 56.6f && zombie.transform.position.y < 50.5f);
        Driver.Step(5);
        Assert.False(grenade);
        Assert.False(zombie);
        Assert.Equal(1, gm.kill[0]);
        Assert.Equal(score + 50, gm.score);
        Assert.Contains(Driver.Sounds, s => s.StartsWith("explod_"));
        Assert.Equal(6, Play.Player.HP);
        Play.NoErrors();
    }

    // Job 9: the phone grenade button throws one; its blast sets off a drum whose blast kills on; joystick 0 throws the next.
    [Fact]
    public void PhoneGrenadeSetsOffDrumInAChainAndPadThrowsNext()
    {
        GameManager gm = Play.Game();
        Gun gun = Play.Player.gun;
        gun.boom = 2;
        GameObject drum = Object.Instantiate(gm.drumObj, new Vector3(55.5f, 53.2f), Quaternion.identity);
        Zombie sleeper = Object.Instantiate(gm.zombie, new Vector3(56.6f, 52.8f), Quaternion.identity).GetComponent<Zombie>();
        sleeper.New();
        Driver.Click(Driver.FindAny("PhoneGrenade"));
        Driver.Step(1);
        Assert.Equal(1, gun.boom);
        Boom grenade = Driver.All<Boom>().Single(b => b.transform.root.name != "Prefabs");
        Driver.Step(45);
        Assert.InRange(grenade.transform.position.x, 54f, 55f);
        Driver.Step(85);
        Assert.False(grenade);
        Assert.True(drum.GetComponent<Drum>().enabled);
        Assert.True(sleeper);
        int score = gm.score;
        Driver.Step(12);
        Assert.False(drum);
        Assert.False(sleeper);
        Assert.Equal(1, gm.kill[0]);
        Assert.Equal(score + 50, gm.score);
        Play.Hold(KeyCode.JoystickButton0, 1);
        Assert.Equal(0, gun.boom);
        Assert.Single(Driver.All<Boom>(), b => b.transform.root.name != "Prefabs");
        Play.NoErrors();
    }
}
