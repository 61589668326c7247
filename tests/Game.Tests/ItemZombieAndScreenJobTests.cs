// DESIGN.md jobs 10 to 18, played through the scenes host/Scenes.cs builds
// and the game's own scripts, with seed 1.
using System;
using System.Linq;
using StandIn;
using UnityEngine;
using UnityEngine.Rendering;
using Xunit;

public class ItemZombieAndScreenJobTests
{
    // The live copies of a script (not the prefabs').
    private static T[] Live<T>() where T : Component
    {
        return Driver.All<T>().Where(c => c.transform.root.name != "Prefabs").ToArray();
    }

    // Holds the phone aim stick pushed by (dx, dy) pixels for the frames, then lifts it.
    private static void Aim(float dx, float dy, int frames)
    {
        GameObject stick = Driver.FindAny("PhoneForward");
        Driver.Touch(stick, dx, dy);
        Driver.Step(frames);
        Driver.Lift(stick);
    }

    // Steps frames until done() holds or the frames run out; says whether it holds.
    private static bool Until(Func<bool> done, int frames)
    {
        for (int i = 0; i < frames && !done(); i++)
        {
            Driver.Step();
        }
        return done();
    }

    private static string Digits(SpriteRenderer[] r, int count)
    {
        return string.Concat(r.Take(count).Select(x => x.sprite == null ? "-" : x.sprite.name));
    }

    private static int Named(string name)
    {
        return Driver.Objects.Count(o => o.name == name);
    }

    [Fact] // Job 10: drums placed ahead as walls (phone button, E while aiming); one shot down, its blast sets off the other.
    public void Job10_DrumPlacedAheadShotDownAndChained()
    {
        Play.Game();
        Player p = Play.Player;
        p.drum = 2;
        Play.Hold(KeyCode.W, 5); // a little up in the row, so gun height stays clear of the drum's base
        Driver.Click(Driver.FindAny("PhoneDrum")); // along the last aim, left of the player
        Driver.Step(3);
        Play.Hold(KeyCode.D, 60);
        Driver.Touch(Driver.FindAny("PhoneForward"), -50, 0); // aims left without firing
        Play.Hold(KeyCode.E, 3);
        Driver.Lift(Driver.FindAny("PhoneForward"));
        Assert.Equal(0, p.drum);
        Vector3[] at = Live<Drum>().Select(d => d.transform.position).OrderBy(v => v.x).ToArray();
        Assert.Equal(new[] { new Vector3(57f, 53.5f), new Vector3(58.5f, 53.5f) }, at);
        Assert.All(at, v => Assert.True(AStar.IsWall((int)(v.x * 2), (int)(v.y * 2))));
        Play.Hold(KeyCode.D, 40);
        Aim(-100, 0, 60); // shoots the nearer drum from its own row
        Driver.Step(20);
        Assert.Empty(Live<Drum>());
        Assert.Equal(2, Named("BoomLit(Clone)"));
        Assert.All(at, v => Assert.False(AStar.IsWall((int)(v.x * 2), (int)(v.y * 2))));
        Assert.Equal(6, p.HP);
        Play.NoErrors();
    }

    [Fact] // Job 11: H, the phone button and joystick 3 heal with the blood pack: +2 HP, pack used, particles; none without it.
    public void Job11_HealWithBloodPack()
    {
        Play.Game();
        Player p = Play.Player;
        Action[] heals =
        {
            () => Play.Hold(KeyCode.H, 2),
            () => { Driver.Click(Driver.FindAny("PhoneHeal")); Driver.Step(2); },
            () => Play.Hold(KeyCode.JoystickButton3, 2),
        };
        foreach (Action heal in heals)
        {
            p.HP = 3;
            p.hasXueBao = true;
            heal();
            Assert.Equal(5, p.HP);
            Assert.False(p.hasXueBao);
            Assert.NotEmpty(Live<Health>()); // heal particles rise on the player
            heal();
            Assert.Equal(5, p.HP);
            Driver.Step(120);
            Assert.Empty(Live<Health>());
        }
        Play.NoErrors();
    }

    [Fact] // Job 12: kills at the target make the special ready; F fires it: the shot, loot, a zombie wave, a higher target.
    public void Job12_SpecialAtTarget()
    {
        GameManager gm = Play.Game();
        Player p = Play.Player;
        Zombie[] before = Live<Zombie>();
        gm.kill[0] = gm.target;
        Driver.Sounds.Clear();
        Driver.Step(2);
        Assert.True(gm.ready[0]);
        Assert.Contains("special", Driver.Sounds);
        Play.Hold(KeyCode.F, 2);
        Assert.True(p.special.activeSelf);
        Assert.True(Until(() => Live<Special>().Length == 1, 60));
        Assert.Contains("shot_special", Driver.Sounds);
        Driver.Step(60);
        Assert.True(Live<Special>().Single().transform.position.y > p.transform.position.y + 50); // it rises
        Assert.Equal(20, gm.target);
        Assert.Equal(0, gm.kill[0]);
        Assert.True(p.gun.gameObject.activeSelf);
        Assert.Contains(Live<Item>(), i => i.itemType == 0 && (i.transform.position - p.transform.position).magnitude < 1.5f);
        Driver.Step(300);
        Assert.Empty(Live<Special>());
        Assert.True(Live<Zombie>().Except(before).Count(z => z.enabled) >= 5); // the wave
        gm.kill[0] = 10;
        Driver.Step(2);
        Assert.False(gm.ready[0]); // 10 kills no longer reach it
        Play.NoErrors();
    }

    [Fact] // Job 13: walking onto a grenade item picks it up: +5 grenades and the floating text "获得 手雷*5".
    public void Job13_WalkOntoGrenadeItem()
    {
        GameManager gm = Play.Game();
        Player p = Play.Player;
        Item item = UnityEngine.Object.Instantiate(gm.item, p.transform.position + Vector3.right, Quaternion.identity).GetComponent<Item>();
        item.itemType = 1;
        Driver.Step(5);
        Assert.Equal(0, p.gun.boom);
        Driver.Sounds.Clear();
        Play.Hold(KeyCode.D, 30);
        Assert.True(item == null);
        Assert.Equal(5, p.gun.boom);
        Assert.Equal("获得 手雷*5", Live<ShowText>().Single().text);
        Assert.Contains(Driver.Sounds, s => s.StartsWith("grab_"));
        Driver.Step(110);
        Assert.Empty(Live<ShowText>()); // the text fades out within 2 s
        Play.NoErrors();
    }

    [Fact] // Job 14: a wave zombie comes in at the edge; a sleeping zombie wakes at the player's steps, comes and swings.
    public void Job14_ZombieWavesWakeChaseAndSwing()
    {
        Play.Game();
        Player p = Play.Player;
        Zombie[] before = Live<Zombie>();
        Zombie z = before.OrderBy(c => (c.transform.position - p.transform.position).magnitude).First();
        Assert.True(Until(() => Live<Zombie>().Except(before).Any(), 450));
        Zombie wave = Live<Zombie>().Except(before).Single();
        Vector3 d = wave.transform.position - p.cam.transform.position;
        Assert.True(wave.enabled && (Mathf.Abs(d.x) > 6f || Mathf.Abs(d.y) > 3.9f));
        Assert.False(z.enabled); // standing still is silent
        Play.Hold(KeyCode.D, 60);
        Play.Hold(KeyCode.S, 50);
        Assert.True(z.enabled);
        Assert.True(Until(() => p.HP < 6, 300));
        Assert.True((z.transform.position - p.transform.position).magnitude < 0.5f);
        Play.NoErrors();
    }

    [Fact] // Job 14: an exploding zombie woken by steps beeps as it closes in and blows up by the player.
    public void Job14_ExplodingZombieBeepsAndBlowsUp()
    {
        Play.Game();
        Player p = Play.Player;
        Zombie z = Live<Zombie>().Where(c => c.type == 1).OrderBy(c => (c.transform.position - p.transform.position).magnitude).First();
        Play.Hold(KeyCode.A, 180);
        Play.Hold(KeyCode.S, 80);
        Assert.True(z.enabled);
        Driver.Sounds.Clear();
        Assert.True(Until(() => z == null, 300));
        Assert.Contains("di", Driver.Sounds);
        Assert.Equal(1, Named("BoomLit(Clone)"));
        Assert.Equal(5, p.HP);
        Play.NoErrors();
    }

    [Fact] // Job 14: a zombie with a wall between it and the player is led round the wall (down, then along its base) to the player.
    public void Job14_ZombieLedRoundWall()
    {
        Play.Game();
        Vector2 player = Play.Player.transform.position;
        Vector2 start = new Vector2(49.5f, 56.5f); // left of the wall block x 51..56, y 54..59
        Assert.NotNull(Physics2D.Raycast(start, player - start, (player - start).magnitude, 1).collider);
        Zombie z = Play.Zombie(start);
        Assert.True(Until(() => ((Vector2)z.transform.position - player).magnitude < 0.5f, 800));
        Play.NoErrors();
    }

    [Fact] // Job 15: swings take the armour, then the last HP: blink, red screen, slow motion, zoom, dead menu; ReTry reloads.
    public void Job15_HitDeathAndRetry()
    {
        GameManager gm = Play.Game();
        Player p = Play.Player;
        p.protect = 1;
        p.HP = 1;
        Play.Zombie(p.transform.position + new Vector3(0.3f, 0f));
        Assert.True(Until(() => p.protect == 0, 200));
        Assert.Equal(1, p.HP);
        Assert.True(((ColorParameter)gm.volume.profile.components[1].parameters[0]).value.r > 0.4f);
        bool[] blink = Enumerable.Range(0, 10).Select(i => { Driver.Step(); return p.sr.enabled; }).ToArray();
        Assert.Contains(true, blink);
        Assert.Contains(false, blink);
        Driver.Sounds.Clear();
        Assert.True(Until(() => p.isDead, 300));
        Assert.Equal(0.05f, Time.timeScale);
        Assert.True(p.deadMenu.activeInHierarchy);
        Assert.Contains("dead_bgm", Driver.Sounds);
        Driver.Step(200);
        Assert.True(p.cam.orthographicSize < 4.9f);
        Driver.Click(Driver.FindAny("ReTry"));
        Driver.Step();
        Assert.Equal(1, Driver.Scene);
        Driver.Step(200);
        Assert.Equal(2, Driver.Scene);
        Assert.NotSame(gm, GameManager.singleton);
        Assert.False(Play.Player.isDead);
        Assert.Equal(1f, Time.timeScale);
        Play.NoErrors();
    }

    [Fact] // Job 16: Esc and joystick 7 pause: the world stands still; Help pages, Continue and Exit work.
    public void Job16_PauseMenu()
    {
        GameManager gm = Play.Game();
        Zombie z = Play.Zombie(Play.Player.transform.position + new Vector3(3f, 0f));
        Driver.Step(60);
        Play.Hold(KeyCode.Escape, 1);
        Assert.True(gm.isPaused);
        Assert.True(gm.pause.activeInHierarchy);
        Assert.False(gm.phoneInput.activeSelf);
        Vector3 at = z.transform.position;
        Driver.Step(100);
        Assert.Equal(at, z.transform.position);
        Driver.Click(Driver.FindAny("Help"));
        Assert.True(gm.h1.activeSelf);
        Driver.Click(Driver.FindAny("Next1"));
        Assert.True(gm.h2.activeSelf);
        Driver.Click(Driver.FindAny("Continue"));
        Assert.False(gm.isPaused);
        Assert.False(gm.pause.activeInHierarchy || gm.h2.activeSelf);
        Driver.Step(20);
        Assert.NotEqual(at, z.transform.position);
        Play.Hold(KeyCode.JoystickButton7, 1);
        Assert.True(gm.isPaused);
        Driver.Click(Driver.FindAny("Exit"));
        Driver.Step();
        Assert.True(Driver.Quit);
        Play.NoErrors();
    }

    [Fact] // Job 17: the HUD's panels and counters follow the game.
    public void Job17_HudFollowsGame()
    {
        GameManager gm = Play.Game();
        Player p = Play.Player;
        UI ui = Live<UI>().Single();
        Play.Zombie(p.transform.position + new Vector3(2.5f, 0f));
        Driver.Touch(Driver.FindAny("PhoneForward"), 100, 0);
        Assert.True(Until(() => gm.kill[0] == 1, 100));
        Driver.Lift(Driver.FindAny("PhoneForward"));
        Driver.Step(30);
        Assert.Equal(p.gun.bulletCount[0].ToString("000"), Digits(ui.a.spriteRenderer, 3));
        Assert.Equal("01", Digits(Live<UI_Kill>().Single().spriteRenderer, 2));
        Assert.Equal("分数: 1300", Live<UI_Score>().Single().score.text);
        p.gun.ableToUse[1] = true;
        p.gun.bulletCount[1] = 30;
        p.gun.bulletLeft[1] = 60;
        Driver.Click(Driver.FindAny("PhoneNext"));
        p.protect = 2;
        p.hasXueBao = true;
        p.gun.boom = 12;
        p.drum = 3;
        p.HP = 4;
        Driver.Step(30);
        Assert.False(ui.a.gameObject.activeSelf);
        Assert.Equal("030060smg", Digits(ui.b.spriteRenderer, 7));
        Assert.Equal(4, Live<UI_Health>().Single().h.Count(r => r.enabled));
        Assert.Equal(2, Live<UI_Health>().Single().p.Count(r => r.enabled));
        Assert.Equal(Color.white, Live<UI_ZhiShiXueBao>().Single().spriteRenderer.color);
        Assert.Equal("12", Digits(Live<UI_Boom>().Single().spriteRenderer, 2));
        Assert.Equal("03", Digits(Live<UI_Drum>().Single().spriteRenderer, 2));
        Play.NoErrors();
    }

    [Fact] // Job 18: through a kill, the shells, head, body and blood fall and stay on the ground block after the zombie is gone.
    public void Job18_KillEffectsStayOnGround()
    {
        Play.Game();
        Zombie z = Play.Zombie(Play.Player.transform.position + new Vector3(2.5f, 0f));
        Driver.Touch(Driver.FindAny("PhoneForward"), 100, 0);
        Assert.True(Until(() => z == null, 100));
        Driver.Lift(Driver.FindAny("PhoneForward"));
        Driver.Step(100);
        GameObject[] left = Driver.Objects.Where(o => o.name == "Body(Clone)" || o.name == "Blood(Clone)" || o.name == "Drop(Clone)").ToArray();
        GameObject body = left.Single(o => o.name == "Body(Clone)");
        Assert.Equal(90f, Mathf.Abs(Mathf.DeltaAngle(0f, body.transform.eulerAngles.z)), 1);
        Assert.Contains(left, o => o.name == "Blood(Clone)");
        Assert.Contains(left, o => o.GetComponent<SpriteRenderer>().sprite.name == "shell");
        Assert.Contains(left, o => o.GetComponent<SpriteRenderer>().sprite.name == "zombie_head");
        Assert.All(left, o =>
        {
            Assert.NotNull(o.transform.parent.GetComponent<Ground>());
            Assert.Empty(o.GetComponents<MonoBehaviour>());
        });
        Play.NoErrors();
    }
}
