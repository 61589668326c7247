// Rules the jobs rest on, each through the real game scene (host/Scenes.cs) and the real scripts.
using System.Collections.Generic;
using System.Linq;
using StandIn;
using UnityEngine;
using Xunit;

public class RuleTests
{
    // Drops an item of the kind on the player, landed, runs the physics step that hands it over,
    // and returns the floating text it made (null when none).
    private static string Pick(int type, out Item item)
    {
        HashSet<ShowText> before = new HashSet<ShowText>(Driver.All<ShowText>());
        item = Object.Instantiate(GameManager.singleton.item, Play.Player.transform.position, Quaternion.Euler(Vector3.zero)).GetComponent<Item>();
        item.itemType = type;
        item.y = -1f;
        Driver.Step(2);
        ShowText made = Driver.All<ShowText>().FirstOrDefault(t => !before.Contains(t));
        return made == null ? null : made.text;
    }

    private static string Names(SpriteRenderer[] r, int n)
    {
        return string.Concat(r.Take(n).Select(s => s.sprite.name));
    }

    private static bool Grey(SpriteRenderer r)
    {
        return r.color.r < 0.6f;
    }

    // Gun pick-ups: the first unlocks and switches, then 30→40→50 with a refill and reserve capped at 999, then nothing.
    [Fact]
    public void GunPickUpLadder()
    {
        Play.Game();
        Gun gun = Play.Player.gun;
        Item item;

        Assert.Equal("获得 冲锋枪", Pick(4, out item));
        Assert.True(gun.ableToUse[1]);
        Assert.Equal(1, gun.GunType);
        Assert.Equal(new[] { 30, 60, 30 }, new[] { gun.bulletCount[1], gun.bulletLeft[1], gun.bulletMax[1] });

        gun.bulletCount[1] = 3;
        Assert.Equal("获得 冲锋枪加长弹匣", Pick(4, out item));
        Assert.Equal(new[] { 40, 140, 40 }, new[] { gun.bulletCount[1], gun.bulletLeft[1], gun.bulletMax[1] });

        gun.bulletCount[1] = 3;
        gun.bulletLeft[1] = 950;
        Assert.Equal("获得 冲锋枪弹鼓", Pick(4, out item));
        Assert.Equal(new[] { 50, 999, 50 }, new[] { gun.bulletCount[1], gun.bulletLeft[1], gun.bulletMax[1] });

        gun.bulletCount[1] = 3;
        Assert.Equal("获得 空屁", Pick(4, out item));
        Assert.True(item == null);
        Assert.Equal(new[] { 3, 999, 50 }, new[] { gun.bulletCount[1], gun.bulletLeft[1], gun.bulletMax[1] });
        Play.NoErrors();
    }

    // Grenade and drum +5 capped at 99 (text shows what was added), armour up to 3, the pack only when not held.
    [Fact]
    public void CountedPickUpsAndTheirCaps()
    {
        Play.Game();
        Player p = Play.Player;
        Item item;

        Assert.Equal("获得 手雷*5", Pick(1, out item));
        Assert.Equal(5, p.gun.boom);
        p.gun.boom = 97;
        Assert.Equal("获得 手雷*2", Pick(1, out item));
        Assert.Equal(99, p.gun.boom);
        Assert.Null(Pick(1, out item));
        Assert.True(item != null);

        p.drum = 96;
        Assert.Equal("获得 油桶*3", Pick(2, out item));
        Assert.Equal(99, p.drum);
        Assert.Null(Pick(2, out item));
        Assert.True(item != null);

        p.protect = 2;
        Assert.Equal("获得 护甲*1", Pick(11, out item));
        Assert.Equal(3, p.protect);
        Assert.Null(Pick(11, out item));
        Assert.True(item != null);
        Assert.Equal(3, p.protect);

        Assert.Equal("获得 血包*1", Pick(0, out item));
        Assert.True(p.hasXueBao);
        Assert.Null(Pick(0, out item));
        Assert.True(item != null);
        Play.NoErrors();
    }

    // Ammo goes only into an unlocked gun under 999, the machine gun only when not held; refused items stay.
    [Fact]
    public void AmmoAndMachineGunRefusals()
    {
        Play.Game();
        Gun gun = Play.Player.gun;
        Item item;

        Assert.Null(Pick(9, out item));
        Assert.True(item != null);
        Assert.Equal(0, gun.bulletLeft[2]);

        gun.ableToUse[2] = true;
        gun.bulletLeft[2] = 950;
        Assert.Equal("获得 步枪子弹*49", Pick(9, out item));
        Assert.Equal(999, gun.bulletLeft[2]);
        Assert.Null(Pick(9, out item));
        Assert.True(item != null);

        Assert.Equal("获得 机枪", Pick(7, out item));
        Assert.Equal(4, gun.GunType);
        Assert.Equal(200, gun.bulletCount[4]);
        gun.bulletCount[4] = 150;
        Assert.Null(Pick(7, out item));
        Assert.True(item != null);
        Assert.Equal(150, gun.bulletCount[4]);
        Play.NoErrors();
    }

    // Presses R and waits out the reload; returns whether a reload started.
    private static bool Reload(Gun gun)
    {
        Play.Hold(KeyCode.R, 2);
        bool started = gun.isReloading;
        for (int i = 0; i < 200 && gun.isReloading; i++)
        {
            Driver.Step(1);
        }
        Assert.False(gun.isReloading);
        return started;
    }

    // Reload fills the magazine from the reserve, or puts the whole reserve in; none when full or empty; pistol reserve unlimited.
    [Fact]
    public void ReloadArithmetic()
    {
        Play.Game();
        Gun gun = Play.Player.gun;
        gun.ableToUse[1] = true;
        gun.GunType = 1;
        gun.bulletCount[1] = 12;
        gun.bulletLeft[1] = 50;
        Assert.True(Reload(gun));
        Assert.Equal(new[] { 30, 32 }, new[] { gun.bulletCount[1], gun.bulletLeft[1] });

        gun.bulletCount[1] = 25;
        gun.bulletLeft[1] = 3;
        Assert.True(Reload(gun));
        Assert.Equal(new[] { 28, 0 }, new[] { gun.bulletCount[1], gun.bulletLeft[1] });

        Assert.False(Reload(gun));
        Assert.Equal(28, gun.bulletCount[1]);
        gun.bulletLeft[1] = 40;
        gun.bulletCount[1] = 30;
        Assert.False(Reload(gun));
        Assert.Equal(40, gun.bulletLeft[1]);

        gun.GunType = 0;
        gun.bulletCount[0] = 3;
        gun.bulletLeft[0] = 0;
        Assert.True(Reload(gun));
        Assert.Equal(new[] { 10, 114514 - 7 }, new[] { gun.bulletCount[0], gun.bulletLeft[0] });
        Play.NoErrors();
    }

    // Turns the wheel for one frame; returns the gun's cold right after, then lets the cold run out.
    private static float Wheel(float value)
    {
        Driver.Axis("Mouse ScrollWheel", value);
        Driver.Step(1);
        Driver.Axis("Mouse ScrollWheel", 0f);
        float cold = Play.Player.gun.cold;
        Driver.Step(30);
        return cold;
    }

    // Weapon cycling skips locked slots and wraps both ways; a switch to the same slot is silent and sets no cold.
    [Fact]
    public void WeaponCycling()
    {
        Play.Game();
        Gun gun = Play.Player.gun;
        int before = Driver.Sounds.Count;
        Assert.True(Wheel(1f) <= 0f);
        Assert.Equal(0, gun.GunType);
        Assert.DoesNotContain(Driver.Sounds.Skip(before), s => s.StartsWith("charge_"));

        gun.ableToUse[2] = true;
        gun.ableToUse[4] = true;
        before = Driver.Sounds.Count;
        Assert.True(Wheel(1f) > 0.4f);
        Assert.Equal(2, gun.GunType);
        Assert.Contains(Driver.Sounds.Skip(before), s => s.StartsWith("charge_2_"));
        Wheel(1f);
        Assert.Equal(4, gun.GunType);
        Wheel(1f);
        Assert.Equal(0, gun.GunType);
        Assert.True(Wheel(-1f) > 0.4f);
        Assert.Equal(4, gun.GunType);
        GameManager.singleton.PhoneInput(2);
        Driver.Step(31);
        Assert.Equal(2, gun.GunType);
        GameManager.singleton.PhoneInput(1);
        Driver.Step(31);
        Assert.Equal(4, gun.GunType);
        Play.NoErrors();
    }

    // Healing adds 2 HP capped at 6, only with the pack, and uses the pack up.
    [Fact]
    public void HealCap()
    {
        Play.Game();
        Player p = Play.Player;
        p.HP = 3;
        p.hasXueBao = true;
        Play.Hold(KeyCode.H, 2);
        Driver.Step(2);
        Assert.Equal(5, p.HP);
        Assert.False(p.hasXueBao);

        Play.Hold(KeyCode.H, 2);
        Driver.Step(2);
        Assert.Equal(5, p.HP);

        p.hasXueBao = true;
        Play.Hold(KeyCode.H, 2);
        Driver.Step(2);
        Assert.Equal(6, p.HP);
        Assert.False(p.hasXueBao);
        Play.NoErrors();
    }

    // A hit takes armour first and keeps the kill streak; a hit on HP resets kills; invincibility ignores hits.
    [Fact]
    public void ArmourBeforeHP()
    {
        Play.Game();
        Player p = Play.Player;
        GameManager gm = GameManager.singleton;
        p.protect = 1;
        gm.kill[0] = 5;
        p.Hit();
        Assert.Equal(new[] { 0, 6, 5 }, new[] { p.protect, p.HP, gm.kill[0] });

        p.Hit();
        Assert.Equal(new[] { 0, 6, 5 }, new[] { p.protect, p.HP, gm.kill[0] });

        Driver.Step(101);
        Assert.Equal(0, p.invincible);
        p.Hit();
        Assert.Equal(new[] { 0, 5, 0 }, new[] { p.protect, p.HP, gm.kill[0] });
        Play.NoErrors();
    }

    // Presses F and waits for the special to end.
    private static void Special()
    {
        Play.Hold(KeyCode.F, 2);
        for (int i = 0; i < 300 && Play.Player.special.activeSelf; i++)
        {
            Driver.Step(1);
        }
        Driver.Step(30);
    }

    // The special is not ready below the target; each one resets kills and raises the target by 10 up to 50.
    [Fact]
    public void SpecialTargetSteps()
    {
        Play.Game();
        GameManager gm = GameManager.singleton;
        gm.kill[0] = 9;
        Special();
        Assert.Equal(new[] { 10, 9 }, new[] { gm.target, gm.kill[0] });
        Assert.False(gm.ready[0]);

        gm.kill[0] = 10;
        Special();
        Assert.Equal(new[] { 20, 0 }, new[] { gm.target, gm.kill[0] });

        gm.target = 40;
        gm.kill[0] = 40;
        Special();
        Assert.Equal(new[] { 50, 0 }, new[] { gm.target, gm.kill[0] });
        gm.kill[0] = 50;
        Special();
        Assert.Equal(new[] { 50, 0 }, new[] { gm.target, gm.kill[0] });
        Play.NoErrors();
    }

    // Crossing x = 100 re-centres the 3x3 chunks on (1,0): the new column is made, the far one destroyed.
    [Fact]
    public void ChunkStreamingAcrossABorder()
    {
        Play.Game();
        GroundManager ground = GroundManager.singleton;
        Assert.NotNull(Driver.FindAny("Chunk_-1,0"));
        Assert.Null(Driver.FindAny("Chunk_2,0"));

        Play.Player.transform.position = new Vector3(101.5f, 53.5f);
        Driver.Step(3);
        Assert.Equal(new Vector2Int(1, 0), ground.nowPos);
        for (int y = -1; y <= 1; y++)
        {
            Assert.NotNull(Driver.FindAny("Chunk_2," + y));
            Assert.Null(Driver.FindAny("Chunk_-1," + y));
            Assert.Equal(new Vector2Int(2, y), ground.FindChunk(2, y).position);
        }
        Assert.Equal(new Vector2Int(1, 0), ground.FindChunk(-1, 0).position);
        Assert.Equal(new Vector2Int(1, 0), ground.FindChunk(5, 5).position);
        Play.NoErrors();
    }

    // A block far from the camera is hidden and shown again without being rebuilt.
    [Fact]
    public void BlockHideAndShow()
    {
        Play.Game();
        GameManager gm = GameManager.singleton;
        Ground start = GroundManager.singleton.FindChunk(0, 0).grounds[5, 5];
        Assert.True(start.gameObject.activeSelf);
        int children = start.transform.childCount;

        Play.Player.transform.position = new Vector3(57.5f, 93.5f);
        Driver.Step(3);
        Assert.False(start.gameObject.activeSelf);
        int score = gm.score;

        Play.Player.transform.position = Scenes.PlayerStart;
        Driver.Step(3);
        Assert.True(start.gameObject.activeSelf);
        Assert.True(start.hasBegan);
        Assert.Equal(score, gm.score);
        Assert.Equal(children, start.transform.childCount);
        Play.NoErrors();
    }

    // HUD counters step by 1 then 10 (UI_Gun_0 also by 100) toward the value, leading zeros grey.
    [Fact]
    public void HudCounterStepping()
    {
        Play.Game();
        Player p = Play.Player;
        UI_Boom boom = Driver.FindAny("UI_Boom").GetComponent<UI_Boom>();
        UI_Drum drum = Driver.FindAny("UI_Drum").GetComponent<UI_Drum>();
        UI_Gun_0 ammo = Driver.FindAny("UI_Gun_0").GetComponent<UI_Gun_0>();
        Assert.True(Grey(boom.spriteRenderer[0]) && Grey(boom.spriteRenderer[1]));

        p.gun.boom = 25;
        List<string> shown = new List<string>();
        for (int i = 0; i < 5; i++)
        {
            Driver.Step(1);
            shown.Add(Names(boom.spriteRenderer, 2));
        }
        Assert.Equal(new[] { "11", "22", "23", "24", "25" }, shown);

        p.drum = 40;
        Driver.Step(10);
        Assert.Equal("40", Names(drum.spriteRenderer, 2));
        p.drum = 7;
        Driver.Step(1);
        Assert.Equal("29", Names(drum.spriteRenderer, 2));
        Driver.Step(2);
        Assert.Equal("07", Names(drum.spriteRenderer, 2));
        Assert.True(Grey(drum.spriteRenderer[0]));
        Assert.False(Grey(drum.spriteRenderer[1]));

        p.gun.bulletCount[0] = 250;
        shown.Clear();
        for (int i = 0; i < 3; i++)
        {
            Driver.Step(1);
            shown.Add(Names(ammo.spriteRenderer, 3));
        }
        Assert.Equal(new[] { "121", "232", "243" }, shown);
        Driver.Step(10);
        Assert.Equal("250", Names(ammo.spriteRenderer, 3));
        p.gun.bulletCount[0] = 0;
        shown.Clear();
        for (int i = 0; i < 3; i++)
        {
            Driver.Step(1);
            shown.Add(Names(ammo.spriteRenderer, 3));
        }
        Assert.Equal(new[] { "139", "028", "017" }, shown);
        Assert.True(Grey(ammo.spriteRenderer[0]));
        Assert.False(Grey(ammo.spriteRenderer[1]));
        Play.NoErrors();
    }

    // Clears the cells of the box of half-unit cells round (cx, cy).
    private static void Clear(int cx, int cy, int r)
    {
        for (int x = cx - r; x <= cx + r; x++)
        {
            for (int y = cy - r; y <= cy + r; y++)
            {
                AStar.SetWall(x, y, false);
            }
        }
    }

    private static Vector2 Centre(int x, int y)
    {
        return new Vector2((x + 0.5f) / 2f, (y + 0.5f) / 2f);
    }

    // AStar steps round a wall run without cutting its corner, and finds no way into a walled-in cell.
    [Fact]
    public void AStarRoundWallsAndEnclosed()
    {
        Play.Game();
        Clear(115, 107, 12);
        Vector2 from = Centre(116, 107), to = Centre(118, 107);
        Assert.Equal(Centre(117, 107), AStar.Find(from, to, 20));

        for (int y = 100; y <= 111; y++)
        {
            AStar.SetWall(117, y, true);
        }
        Assert.Equal(Centre(116, 108), AStar.Find(from, to, 20));
        Assert.Equal(Centre(116, 112), AStar.Find(Centre(116, 111), Centre(118, 111), 20));

        Clear(115, 107, 12);
        for (int i = -1; i <= 1; i++)
        {
            for (int j = -1; j <= 1; j++)
            {
                AStar.SetWall(120 + i, 107 + j, i != 0 || j != 0);
            }
        }
        Assert.Equal(Vector2.zero, AStar.Find(from, Centre(120, 107), 20));
        Play.NoErrors();
    }

    // A drum placed with E walls its cell in AStar's grid; its explosion frees the cell.
    [Fact]
    public void DrumWallsAndFreesItsCell()
    {
        Play.Game();
        Player p = Play.Player;
        p.drum = 1;
        Assert.False(AStar.IsWall(114, 107));
        GameObject stick = Driver.FindAny("PhoneForward");
        Driver.Touch(stick, -50f, 0f);
        Play.Hold(KeyCode.E, 3);
        Driver.Lift(stick);
        Driver.Step(1);

        Drum drum = Assert.Single(Driver.All<Drum>(), d => d.gameObject.activeInHierarchy);
        Assert.Equal(0, p.drum);
        Assert.True(AStar.IsWall(114, 107));
        drum.Hit(10);
        Driver.Step(1);
        Assert.True(drum == null);
        Assert.False(AStar.IsWall(114, 107));
        Play.NoErrors();
    }

    // Physics: zombies that chase the player stop at its edge, apart from each other, and its shots kill them there.
    [Fact]
    public void ZombiesStopAtThePlayersEdgeAndAreShotThere()
    {
        Play.Game();
        Player p = Play.Player;
        p.invincible = 1000;
        Vector3 at = p.transform.position;
        Zombie[] zombies = { Play.Zombie(at + new Vector3(3f, 0f)), Play.Zombie(at + new Vector3(0f, 3f)), Play.Zombie(at + new Vector3(2.12f, 2.12f)) };
        Driver.Step(150);
        float[] reach = zombies.Select(z => (z.transform.position - p.transform.position).magnitude).ToArray();
        Assert.True(reach.Min() < 0.5f); // one has reached the player and stands at its edge
        Assert.All(reach, d => Assert.True(d > 0.35f));
        for (int i = 0; i < zombies.Length; i++)
        {
            for (int j = i + 1; j < zombies.Length; j++)
            {
                Assert.True((zombies[i].transform.position - zombies[j].transform.position).magnitude > 0.39f);
            }
        }
        GameObject stick = Driver.FindAny("PhoneForward");
        for (int k = 0; k < 40 && zombies.Any(z => z); k++)
        {
            Vector3 aim = zombies.First(z => z).transform.position - p.transform.position;
            Driver.Touch(stick, aim.normalized.x * 100f, aim.normalized.y * 100f);
            Driver.Step(5);
        }
        Driver.Lift(stick);
        Assert.False(zombies.Any(z => z));
        Play.NoErrors();
    }
}
