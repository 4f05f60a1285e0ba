/*
 * Play-mode xUnit tests for the Survival scene. Each test reopens the scene, moves the soldier or
 * zombies by setting their transforms, and advances simulated time with Play.Wait. Outcomes are
 * then checked on scene objects, UI widgets and PlayerPrefs. Soldier and Health are looked up
 * again on every access, so they follow the current scene.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class SurvivalTests
{
    static GameObject Soldier => GameObject.Find("Soldier");
    static SurvivalPlayerHealthBar Health => Soldier.GetComponent<SurvivalPlayerHealthBar>();

    [Fact]
    public void ZombiesChaseAndWearDownTheSoldierUntilGameOver()
    {
        Play.Open("Survival");
        PlayerPrefs.SetInt("highestWave", 7);
        Play.Wait(6.1f);
        GameObject zombie = Assert.Single(Play.Zombies());
        var spawns = Enumerable.Range(1, 4).Select(i => GameObject.Find("ZombieSpawn" + i).transform.position);
        // The single zombie must appear within 0.2 units of one of the four ZombieSpawn points.
        Assert.Contains(spawns, p => (p - zombie.transform.position).magnitude < 0.2f);

        Soldier.transform.position = new Vector3(-3, 2, 0);
        float before = (zombie.transform.position - Soldier.transform.position).magnitude;
        Play.Wait(1f);
        Vector3 toSoldier = (Soldier.transform.position - zombie.transform.position).normalized;
        // In one second the gap must shrink by 1.4 to 1.6 units, a chase speed of about 1.5 units
        // per second.
        Assert.InRange(before - (zombie.transform.position - Soldier.transform.position).magnitude, 1.4f, 1.6f);
        // This is a 2D dot product of the zombie's up vector with the unit direction to the
        // soldier, and above 0.9 means the zombie faces within about 26 degrees of the soldier.
        Assert.True(zombie.transform.up.x * toSoldier.x + zombie.transform.up.y * toSoldier.y > 0.9f);

        zombie.transform.position = Soldier.transform.position + new Vector3(1, 0, 0);
        Play.Wait(0.1f);
        // Contact costs 5 health at once and another 5 a second later, so health goes 100, 95, 90.
        Assert.Equal(95f, Play.Get<Slider>("PlayerHealth").value);
        Play.Wait(1f);
        Assert.Equal(90f, Play.Get<Slider>("PlayerHealth").value);
        Assert.Equal(new Color32(51, 255, 0, 255), Play.Get<Image>("PlayerHealthFill").color);
        // At 5 per second, the remaining 90 health lasts 18 seconds, which ends the game.
        Play.Wait(18f);
        Assert.Null(GameObject.Find("Soldier"));
        Assert.NotNull(GameObject.Find("GameOverCanvas"));
        Assert.Equal(0f, Time.timeScale);
        // Survival keeps its best wave under its own key, and the highestWave value set earlier
        // must stay untouched.
        Assert.Equal(1, PlayerPrefs.GetInt("SurvivalHighestWave"));
        Assert.Equal(7, PlayerPrefs.GetInt("highestWave"));
        // After a reload, BestWaveText must show the stored best wave.
        Program.Run("press ReloadCurrentScene");
        Assert.Equal("1", Play.Text("BestWaveText"));
    }

    [Fact]
    public void SoldierMovesAndShootsWithTheSurvivalController()
    {
        Play.Open("Survival");
        Program.Run("touch 100 20");
        Play.Wait(1f);
        // Holding the touch for one second moves the soldier down and turns it to face down.
        Assert.True(Soldier.transform.position.y < -1f);
        Assert.True(Soldier.transform.up.y < -0.99f);
        Program.Run("release");
        Play.Wait(5.1f);
        GameObject zombie = Play.Zombies()[0];
        // Two shots, 0.4 seconds apart, each fired with the zombie 2.5 units below the soldier,
        // are enough to kill it.
        for (int shot = 0; shot < 2; shot++)
        {
            zombie.transform.position = Soldier.transform.position + new Vector3(0, -2.5f, 0);
            Program.Run("press Fire");
            Play.Wait(0.4f);
        }
        Assert.Empty(Play.Zombies());
        Assert.Equal("Remain 0", Play.Text("RemainText"));
        // Wave 2's first zombie takes three bullets in one step and is counted dead once.
        Play.Wait(2.5f);
        Play.Volley(Play.Get<SurvivalPlayerController>("Soldier").bullet, Play.Zombies().Single());
        Assert.Empty(Play.Zombies());
        Assert.Equal("Remain 0", Play.Text("RemainText"));
    }

    [Fact]
    public void BombAndHeartComeAtWaveTenAndTheBombKillsChasers()
    {
        Play.Open("Survival");
        // Starting from wave 9, the pickups must be absent at 8.9 seconds and present by 9.1
        // seconds.
        Play.Get<SurvivalZombieSpawner>("Managers").zombieWave = 9;
        Play.Wait(6.1f + 2.8f);
        Assert.Null(GameObject.Find("Heart(Clone)"));
        Play.Wait(0.2f);
        Assert.NotNull(GameObject.Find("Heart(Clone)"));
        Assert.NotNull(GameObject.Find("HeartMessage"));
        Assert.NotNull(GameObject.Find("BombMessage"));
        Assert.Equal("PickUpSpawn", Play.Get<AudioSource>("Managers").played.name);

        // Stepping onto the bomb pickup must show BombImage before LayBomb can place a bomb.
        Soldier.transform.position = GameObject.Find("BombPick(Clone)").transform.position;
        Play.Wait(0.1f);
        Assert.NotNull(GameObject.Find("BombImage"));
        Program.Run("press LayBomb");
        Vector3 bomb = GameObject.Find("Bomb(Clone)").transform.position;
        Soldier.transform.position = new Vector3(-7, -9, 0);
        Play.Wait(3.9f);
        GameObject[] zombies = Play.Zombies();
        foreach (GameObject zombie in zombies)
            zombie.transform.position = bomb;
        Play.Wait(0.2f);
        // Intersect checks only the zombies moved onto the bomb, so zombies spawned later don't
        // fail the test.
        Assert.Empty(Play.Zombies().Intersect(zombies));
    }

    [Fact]
    public void HeartHealsToFullAboveHalfAddsFiftyAtHalfOrBelowAndStaysAtFull()
    {
        Play.Open("Survival");
        GameObject prefab = Play.Get<SurvivalBombSpawner>("Managers").heartPickUp;
        // Each case holds the starting health, the expected health and whether the heart is
        // consumed. 60 heals to full, 50 plus 50 gives 100, 30 plus 50 gives 80, and at full
        // health the heart is left in place.
        foreach (var (health, healed, taken) in new[] { (100f, 100f, false), (60f, 100f, true), (50f, 100f, true), (30f, 80f, true) })
        {
            GameObject heart = Object.Instantiate(prefab, new Vector3(3, 3, 0), Quaternion.identity);
            Health.currentHealth = health;
            Soldier.transform.position = heart.transform.position;
            Play.Wait(0.1f);
            Assert.Equal(healed, Health.currentHealth);
            Assert.Equal(!taken, Engine.Live().Contains(heart));
            // Moving the soldier away and destroying the heart keeps one case from affecting the
            // next.
            Soldier.transform.position = Vector3.zero;
            Play.Wait(0.1f);
            Object.Destroy(heart);
        }
    }
}
