/*
 * Tests that drive the DefendBase scene through Play helpers and console commands such as press,
 * touch, drag, release and wait, then read the scene's texts, sliders, components and saved prefs.
 * Each test starts with Play.Open, which loads a fresh scene and deletes the prefs file unless
 * keepPrefs is set. Some tests set ZombieSpawner.zombieWave or BombSpawner.haveBomb before the
 * countdown ends to reach later waves quickly. ShootDown is the shared way to kill a zombie while
 * counting the bullets it took.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class DefendBaseTests
{
    /// <summary>
    /// This is looked up by name on every use, so it always gives the soldier of the scene that is
    /// open now.
    /// </summary>
    static GameObject Soldier => GameObject.Find("Soldier");

    /// <summary>Puts the zombie in the soldier's line of fire and shoots it until it dies, counting the bullets.</summary>
    static int ShootDown(GameObject zombie)
    {
        int shots = 0;
        // The loop ends when the zombie goes inactive, leaves the live set, or has taken 10 shots,
        // so a zombie that never dies cannot hang the test.
        while (zombie.activeInHierarchy && shots < 10 && Engine.Live().Contains(zombie))
        {
            // The zombie walks on between shots, so it is put back 2.5 units above the soldier
            // before each press of Fire.
            zombie.transform.position = Soldier.transform.position + new Vector3(0, 2.5f, 0);
            Program.Run("press Fire");
            shots++;
            Play.Wait(0.4f);
        }
        return shots;
    }

    [Fact]
    public void CountdownThenWavesOfOneZombieMoreEachTime()
    {
        Play.Open("DefendBase");
        // The 1.01 s wait, rather than 1 s, makes sure the first countdown tick has already
        // passed; each later tick comes 1 s after the one before.
        Play.Wait(1.01f);
        Assert.Equal("3", Play.Text("CountdownText"));
        Play.Wait(1f);
        Assert.Equal("2", Play.Text("CountdownText"));
        Play.Wait(1f);
        Assert.Equal("1", Play.Text("CountdownText"));
        Play.Wait(1f);
        Assert.Equal("Zombies", Play.Text("CountdownText"));
        Play.Wait(2.1f);
        Assert.Null(GameObject.Find("CountdownCanvas"));

        // Wave 1 holds exactly one zombie, which appears near the top at y 9.2 to 9.5 and has
        // walked down by more than a unit 1 s later.
        GameObject zombie = Assert.Single(Play.Zombies());
        Assert.InRange(zombie.transform.position.y, 9.2f, 9.5f);
        Assert.Equal("Wave 1", Play.Text("WaveText"));
        Assert.Equal("Remain 1", Play.Text("RemainText"));
        Play.Wait(1f);
        Assert.True(zombie.transform.position.y < 8.2f);

        Assert.Equal(2, ShootDown(zombie));
        Assert.Equal("Remain 0", Play.Text("RemainText"));
        // The wave ends with its last zombie gone; wave 2 starts about 2.2 s after the kill with
        // one zombie, and a second follows within a second.
        Play.Wait(1.7f);
        Assert.Empty(Play.Zombies());
        Play.Wait(0.5f);
        Assert.Single(Play.Zombies());
        Assert.Equal("Wave 2", Play.Text("WaveText"));
        Play.Wait(1f);
        Assert.Equal(2, Play.Zombies().Length);
        Assert.Equal("Remain 2", Play.Text("RemainText"));
    }

    [Fact]
    public void WavesDrawFromMorePrefabsAsTheyRise()
    {
        foreach (var (wave, kinds) in new[] { (5, new[] { "Zombie(Clone)" }), (10, new[] { "Zombie(Clone)", "Runner(Clone)" }) })
        {
            Play.Open("DefendBase");
            Play.Get<ZombieSpawner>("Managers").zombieWave = wave;
            // The wait covers the countdown and the 2 s after it, then about one second per
            // zombie. For wave 5 that is 6 + 2 + 5 + 1 = 14 s and 6 zombies, all plain; for wave
            // 10 it is 19 s and 11 zombies, with Runners mixed in.
            Play.Wait(6f + 2f + wave + 1);
            Assert.Equal(wave + 1, Play.Zombies().Length);
            Assert.All(Play.Zombies(), z => Assert.Contains(z.name, kinds));
        }
    }

    [Fact]
    public void StickMovesAndTurnsTheSoldierWithinHisLimits()
    {
        Play.Open("DefendBase");
        // Empty output means the touch landed on the stick; the soldier then walks right and turns
        // to face +x.
        Assert.Equal("", Program.Run("touch 180 100"));
        Play.Wait(0.5f);
        Assert.True(Soldier.transform.position.x > 0.5f);
        Assert.True(Soldier.transform.up.x > 0.99f);
        Assert.Equal(true, Play.Get<Animator>("Soldier").values["Walking"]);

        // A second pointer, id 1, drags toward the upper right for 10 s, which pins the soldier at
        // his corner limit near (7.5, 9). The camera stops at (3, 4) because it follows Clamp(x,
        // -3, 3) and Clamp(y + 3, -4, 4): x 7.5 clamps to 3, and y 12 clamps to 4.
        Program.Run("touch 100 20 1");
        Program.Run("drag 100 20 1");
        Program.Run("drag 180 180");
        Play.Wait(10f);
        Vector3 corner = Soldier.transform.position;
        Assert.InRange(corner.x, 7.4f, 7.6f);
        Assert.InRange(corner.y, 8.9f, 9.1f);
        Vector3 camera = GameObject.Find("Main Camera").transform.position;
        Assert.Equal((3f, 4f, -10f), (camera.x, camera.y, camera.z));

        // An up.x of about 0.707 is the 45° diagonal; after release the soldier keeps that
        // heading, stops walking and does not drift.
        Assert.InRange(Soldier.transform.up.x, 0.7f, 0.71f);
        Program.Run("release");
        Play.Wait(2f);
        Assert.Equal(false, Play.Get<Animator>("Soldier").values["Walking"]);
        Assert.InRange(Soldier.transform.up.y, 0.7f, 0.71f);
        Vector3 stopped = Soldier.transform.position;
        Play.Wait(1f);
        Assert.True((Soldier.transform.position - stopped).magnitude < 0.01f);
        // A touch away from the stick is reported and not acted on.
        Assert.Equal("the touch misses the stick\n", Program.Run("touch 300 300 2"));
    }

    [Fact]
    public void BulletsKillZombiesAfterHitsPlusOne()
    {
        Play.Open("DefendBase");
        // At 6.1 s the first wave's zombie has just appeared.
        Play.Wait(6.1f);
        GameObject zombie = Play.Zombies()[0];
        zombie.transform.position = Soldier.transform.position + new Vector3(0, 2.5f, 0);
        Program.Run("press Fire");
        Assert.Equal("Shot", Play.Get<AudioSource>("Soldier").played.name);
        GameObject bullet = GameObject.Find("Bullet(Clone)");
        Assert.Equal(GameObject.Find("ShotSpawn").transform.position, bullet.transform.position);
        Play.Wait(0.3f);
        Assert.True(bullet.transform.position.y > -4f);
        Play.Wait(0.2f);
        // By 0.5 s the bullet has struck, turning the zombie's first child image red and playing
        // its hit sound; one more bullet then kills it.
        Assert.Equal(new Color32(255, 0, 0, 255), zombie.transform.GetChild(0).GetComponent<Image>().color);
        Assert.Equal("ZombieHit", zombie.GetComponent<AudioSource>().played.name);
        Assert.Equal(1, ShootDown(zombie));

        // Wave 2's first zombie takes three bullets in one step and is counted dead once.
        Play.Wait(2.5f);
        Play.Volley(Play.Get<PlayerController>("Soldier").bullet, Play.Zombies().Single());
        // Remain goes to 0 and not below, so the zombie's death is counted once however many
        // bullets hit it in the step.
        Assert.Empty(Play.Zombies());
        Assert.Equal("Remain 0", Play.Text("RemainText"));
    }

    [Fact]
    public void ZombiesTakeOneMoreHitEveryTwentyFiveWaves()
    {
        Play.Open("DefendBase");
        var spawner = Play.Get<ZombieSpawner>("Managers");
        // Pairs of wave and expected extra hits above the base of 4: one more every 25 waves,
        // capped at 5, so wave 300 still gives 9.
        foreach (var (wave, extra) in new[] { (24, 0), (25, 1), (50, 2), (75, 3), (100, 4), (125, 5), (300, 5) })
        {
            spawner.zombieWave = wave;
            // The prefab is instantiated directly, and hits is read only after the end of the
            // frame.
            GameObject zombie = Object.Instantiate(spawner.zombies[2], Vector3.zero, Quaternion.identity);
            Engine.EndOfFrame();
            Assert.Equal(4 + extra, zombie.GetComponent<ZombieController>().hits);
        }
    }

    [Fact]
    public void GatesFallToZombiesAndTheBestWaveIsKept()
    {
        Play.Open("DefendBase");
        Play.Get<ZombieSpawner>("Managers").zombieWave = 3;
        // With zombieWave set to 3, the next wave is 4; at 8.1 s its first zombie is moved onto
        // the gates at y -6.9.
        Play.Wait(8.1f);
        GameObject zombie = Play.Zombies()[0];
        zombie.transform.position = new Vector3(0, -6.9f, 0);
        Play.Wait(0.1f);
        // Gates health drops by 5 and then holds for about a second before the next 5, and the
        // fill colour shifts at 90.
        Assert.Equal(95f, Play.Get<Slider>("GatesHealth").value);
        Play.Wait(0.8f);
        Assert.Equal(95f, Play.Get<Slider>("GatesHealth").value);
        Play.Wait(1f);
        Assert.Equal(90f, Play.Get<Slider>("GatesHealth").value);
        Assert.Equal(new Color32(51, 255, 0, 255), Play.Get<Image>("GatesHealthFill").color);

        // ReloadObject restores the gates to 100; about 20 more blows then destroy them and end
        // the game.
        Program.Run("press ReloadObject");
        Assert.Equal(100f, Play.Get<ObjectsHealthBar>("Gates").currentHealth);
        Play.Wait(21f);
        Assert.Null(GameObject.Find("Gates"));
        Assert.NotNull(GameObject.Find("GameOverCanvas"));
        Assert.Equal(0f, Time.timeScale);
        // The best wave saved is 4, the wave that was being played.
        Assert.Equal(4, PlayerPrefs.GetInt("highestWave"));
        // During game over, Paused opens no pause screen and time stays stopped.
        Program.Run("press Paused");
        Assert.Null(GameObject.Find("PauseCanvas"));
        Assert.Equal(0f, Time.timeScale);

        Program.Run("press ReloadCurrentScene");
        Assert.Equal("4", Play.Text("BestWaveText"));
        // keepPrefs keeps the prefs file, so the best wave lasts into a new run.
        Play.Open("DefendBase", keepPrefs: true);
        Assert.Equal("4", Play.Text("BestWaveText"));
    }

    [Theory]
    [InlineData("DefendBase")]
    [InlineData("Survival")]
    public void PauseStopsTimeAndResumes(string scene)
    {
        Play.Open(scene);
        Play.Wait(1.5f);
        // Paused at 1.5 s, the countdown stays on "3" through 3 s of waiting and shows "2" once 1
        // s has run after resuming, at 2.5 s of game time.
        Program.Run("press Paused");
        Assert.Equal(0f, Time.timeScale);
        Assert.NotNull(GameObject.Find("PauseCanvas"));
        Play.Wait(3f);
        Assert.Equal("3", Play.Text("CountdownText"));
        Program.Run("press Paused");
        Assert.Null(GameObject.Find("PauseCanvas"));
        Play.Wait(1f);
        Assert.Equal("2", Play.Text("CountdownText"));
    }

    [Fact]
    public void BombIsPickedUpLaidAndBlowsUpTheZombiesNearIt()
    {
        Play.Open("DefendBase");
        // Without a bomb held, LayBomb prints nothing and lays nothing.
        Assert.Equal("", Program.Run("press LayBomb"));
        Assert.Null(GameObject.Find("Bomb(Clone)"));
        Play.Get<ZombieSpawner>("Managers").zombieWave = 9;
        // With zombieWave set to 9, no pick exists at 8.9 s, and by 9.1 s one lies at one of the
        // two bomb spawn points.
        Play.Wait(6.1f + 2.8f);
        Assert.Null(GameObject.Find("BombPick(Clone)"));
        Play.Wait(0.2f);
        GameObject pick = GameObject.Find("BombPick(Clone)");
        Assert.Contains(pick.transform.position, new[] { GameObject.Find("BombSpawn1").transform.position, GameObject.Find("BombSpawn2").transform.position });
        Assert.NotNull(GameObject.Find("BombMessage"));
        Assert.Equal("BombSpawn", Play.Get<AudioSource>("Managers").played.name);

        // Standing on the pick collects it, swapping the message for the bomb icon.
        Soldier.transform.position = pick.transform.position;
        Play.Wait(0.1f);
        Assert.True(Play.Get<BombSpawner>("Managers").haveBomb);
        Assert.NotNull(GameObject.Find("BombImage"));
        Assert.Null(GameObject.Find("BombMessage"));

        Program.Run("press LayBomb");
        Assert.Null(GameObject.Find("BombImage"));
        var bomb = Play.Get<SpriteRenderer>("Bomb(Clone)");
        var fuse = bomb.GetComponent<AudioSource>();
        foreach (string sprite in new[] { "bomb_1", "bomb_2", "bomb_3" })
        {
            Play.Wait(1f);
            Assert.Equal(sprite, bomb.sprite.name);
            Assert.Equal("Beep", fuse.played.name);
        }
        GameObject[] zombies = Play.Zombies();
        Play.Wait(0.9f);
        foreach (GameObject zombie in zombies)
            zombie.transform.position = bomb.transform.position + new Vector3(zombie == zombies[0] ? 5 : 1, 0, 0);
        Play.Wait(0.1f);
        Assert.Equal("explosion", bomb.sprite.name);
        Assert.Equal("Explosion", fuse.played.name);
        Play.Wait(0.1f);
        Assert.Equal(new[] { zombies[0] }, Play.Zombies().Intersect(zombies));
        Assert.Equal("Remain " + Play.Zombies().Length, Play.Text("RemainText"));
        Vector3 follow = Soldier.transform.position;
        Vector3 camera = GameObject.Find("Main Camera").transform.position;
        // During the explosion the camera is away from its usual follow point, worked out as in
        // the stick test.
        Assert.NotEqual((Mathf.Clamp(follow.x, -3, 3), Mathf.Clamp(follow.y + 3, -4, 4)), (camera.x, camera.y));
        Play.Wait(2f);
        Assert.Null(GameObject.Find("Bomb(Clone)"));
    }

    [Fact]
    public void BombSlotIsSkippedWhileOneIsHeld()
    {
        Play.Open("DefendBase");
        var bombs = Play.Get<BombSpawner>("Managers");
        Play.Get<ZombieSpawner>("Managers").zombieWave = 9;
        bombs.haveBomb = true;
        Play.Wait(6.1f + 3.1f);
        Assert.Null(GameObject.Find("BombPick(Clone)"));
        // While a bomb is held, the bomb slot places no pick but still moves nextBomb on, here to
        // 17.
        Assert.Equal(17, bombs.nextBomb);
    }
}
