/*
 * Builds every scene of the game in code and registers one builder per scene name in
 * Engine.scenes; Engine.Load runs the builder when SceneManager.LoadScene names that scene. The
 * five menu scenes get only music and a canvas holding their scripts. The two game modes share
 * Battle, which lays out walls, interface, managers, soldier and camera, and then each mode wires
 * its own spawners and health bar. Objects built only as templates (bullet, bomb, pickups,
 * zombies) go through Engine.Prefab so they leave the scene. Script fields set through dynamic are
 * bound at run time, so a misspelt member throws only when that scene is built.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The seven scenes that ChangeSceneManager loads, built in code from the scripts in src/ as the scene files
/// would hold them. World objects are in world units, the interface in screen pixels on a 480 x 800 screen.
/// Art and sound are blank placeholders with names.
/// </summary>
public static class Scenes
{
    /// <summary>The stick's rectangle on the screen: its centre and its size, in pixels.</summary>
    public static readonly Vector2 StickCentre = new Vector2(100, 100), StickSize = new Vector2(160, 160);

    /// <summary>
    /// Each entry becomes one zombie prefab in Zombies, in this order (Zombie, Runner, Brute), and
    /// its speed and hits are copied onto that prefab's controller script.
    /// </summary>
    static readonly (string name, float speed, float hits)[] ZombieKinds = { ("Zombie", 1.5f, 1), ("Runner", 2.5f, 2), ("Brute", 1f, 4) };

    /// <summary>What the interface of both game modes holds.</summary>
    class Hud
    {
        public GameObject canvas, stick, gameOver, pause, countdown, bombImage, bombMessage;
        public Text wave, remain, best, countdownText;
    }

    public static void Register()
    {
        // Each pass of the foreach has its own name variable, so each lambda builds the scene it
        // was registered under rather than the last name in the list.
        foreach (string name in new[] { "MainMenu", "GameMode", "DefendBaseInst", "SurvivalInst" })
            Engine.scenes[name] = () => Menu(name, typeof(ChangeSceneManager));
        // Credits is the only menu that gets a second script, CreditsManager, beside
        // ChangeSceneManager.
        Engine.scenes["Credits"] = () => Menu("Credits", typeof(ChangeSceneManager), typeof(CreditsManager));
        Engine.scenes["DefendBase"] = DefendBase;
        Engine.scenes["Survival"] = Survival;
    }

    static void Menu(string scene, params Type[] scripts)
    {
        Music(scene);
        // Append adds RectTransform after the given scripts, so the canvas gets the scripts in the
        // order passed and then its RectTransform.
        new GameObject("Canvas", scripts.Append(typeof(RectTransform)).ToArray());
    }

    static void DefendBase()
    {
        // The soldier starts at y = -5 here and at 0 in Survival; Battle also puts the camera 3
        // units above him.
        Hud hud = Battle("DefendBase", typeof(GameManager), typeof(PlayerController), -5f, out GameObject managers, out GameObject soldier);
        Slider slider = HealthBar(hud, "GatesHealth", out Image fill);
        // The gates are 16 wide, from x = -8 to 8, which lies inside the walls' inner faces at
        // ±8.5. This object is also handed to GameManager as baseGates.
        var gates = Thing("Gates", 0, -8, typeof(BoxCollider2D), typeof(ObjectsHealthBar));
        gates.GetComponent<BoxCollider2D>().size = new Vector2(16, 1);
        Health(gates.GetComponent<ObjectsHealthBar>(), slider, fill);
        managers.GetComponent<GameManager>().baseGates = gates;

        var spawner = managers.AddComponent<ZombieSpawner>();
        spawner.zombies = Zombies(typeof(ZombieController));
        spawner.spawnValues = new Vector2(7, 9.5f);
        spawner.zombieWaveText = hud.wave;
        spawner.zombieCountText = hud.remain;
        var bombs = managers.AddComponent<BombSpawner>();
        Bombs(bombs, hud);
        bombs.bombSpawn = new AudioClip("BombSpawn");
        // With the soldier's 0.4 radius, a centre at x = 7.5 puts his edge at 7.9, short of the
        // wall faces at ±8.5. A centre at yMin = -6.5 puts his lowest edge at -6.9, above the
        // gates' top edge at -7.5.
        soldier.GetComponent<PlayerController>().limits = new PlayerLimits { xMin = -7.5f, xMax = 7.5f, yMin = -6.5f, yMax = 9f };
    }

    static void Survival()
    {
        Hud hud = Battle("Survival", typeof(SurvivalGameManager), typeof(SurvivalPlayerController), 0f, out GameObject managers, out GameObject soldier);
        Slider slider = HealthBar(hud, "PlayerHealth", out Image fill);
        Health(soldier.AddComponent<SurvivalPlayerHealthBar>(), slider, fill);
        managers.GetComponent<SurvivalGameManager>().player = soldier;

        var spawner = managers.AddComponent<SurvivalZombieSpawner>();
        spawner.zombies = Zombies(typeof(SurvivalZombieController));
        // Points names these ZombieSpawn1 to ZombieSpawn4, one near each corner of the walled
        // area.
        spawner.zombieSpawners = Points("ZombieSpawn", (-7, 9), (7, 9), (-7, -9), (7, -9));
        spawner.zombieWaveText = hud.wave;
        spawner.zombieRemainText = hud.remain;
        var pickups = managers.AddComponent<SurvivalBombSpawner>();
        Bombs(pickups, hud);
        pickups.pickUpSpawn = new AudioClip("PickUpSpawn");
        pickups.heartSpawners = Points("HeartSpawn", (-4, -4), (4, 4));
        pickups.heartPickUp = Pickup("Heart");
        // Unlike the bomb message, the heart message is only needed in this mode, so it is made
        // here and not in Battle.
        pickups.heartSpawnMessage = Label(hud.canvas, "HeartMessage", 240, 560, "A heart is out");
        // Survival has no gates, so y runs almost to the walls: a centre at 9.5 puts his edge at
        // 9.9, under the top wall's face at 10.5.
        soldier.GetComponent<SurvivalPlayerController>().limits = new SurvivalPlayerLimits { xMin = -7.5f, xMax = 7.5f, yMin = -9.5f, yMax = 9.5f };
    }

    /// <summary>What both game modes share: music, walls, interface, managers, soldier with his shot point, camera.</summary>
    static Hud Battle(string scene, Type gameManager, Type playerController, float soldierY, out GameObject managers, out GameObject soldier)
    {
        Music(scene);
        // The side walls span y from -11.5 to 11.5 and the top and bottom ones x from -9.5 to 9.5,
        // so the corners overlap and the open area inside runs from -8.5 to 8.5 in x and from
        // -10.5 to 10.5 in y.
        Thing("WallLeft", -9, 0, typeof(BoxCollider2D)).GetComponent<BoxCollider2D>().size = new Vector2(1, 23);
        Thing("WallRight", 9, 0, typeof(BoxCollider2D)).GetComponent<BoxCollider2D>().size = new Vector2(1, 23);
        Thing("WallTop", 0, 11, typeof(BoxCollider2D)).GetComponent<BoxCollider2D>().size = new Vector2(19, 1);
        Thing("WallBottom", 0, -11, typeof(BoxCollider2D)).GetComponent<BoxCollider2D>().size = new Vector2(19, 1);

        var hud = new Hud();
        // The canvas has no parent and sits at (0, 0), so its children's local positions are also
        // their screen pixels.
        hud.canvas = Ui("Canvas", null, 0, 0);
        // Program.Touch reads this rectangle back from the Image's position and sizeDelta: a touch
        // at (170, 30) hits, since both offsets are 70 and the half size is 80, while (181, 100)
        // misses by 1.
        hud.stick = Ui("JoystickBG", hud.canvas, StickCentre.x, StickCentre.y, typeof(Image), typeof(VirtualJoystick));
        ((RectTransform)hud.stick.transform).sizeDelta = StickSize;
        ((RectTransform)Ui("Joystick", hud.stick, 0, 0, typeof(Image)).transform).sizeDelta = StickSize * 0.5f;
        // The three counters sit in a row near the top of the 800-pixel screen, at x = 80, 240 and
        // 400.
        hud.wave = Label(hud.canvas, "WaveText", 80, 770, "").GetComponent<Text>();
        hud.best = Label(hud.canvas, "BestWaveText", 240, 770, "").GetComponent<Text>();
        hud.remain = Label(hud.canvas, "RemainText", 400, 770, "").GetComponent<Text>();
        // CountdownText sits at (0, 0) inside this holder, so it lands at the screen centre (240,
        // 400) along with it.
        hud.countdown = Ui("CountdownCanvas", hud.canvas, 240, 400);
        hud.countdownText = Label(hud.countdown, "CountdownText", 0, 0, "").GetComponent<Text>();
        hud.gameOver = Label(hud.canvas, "GameOverCanvas", 240, 400, "Game over");
        hud.pause = Label(hud.canvas, "PauseCanvas", 240, 400, "Paused");
        hud.bombImage = Ui("BombImage", hud.canvas, 400, 100, typeof(Image));
        hud.bombMessage = Label(hud.canvas, "BombMessage", 240, 600, "A bomb is out");

        // The game manager type passed in is added after AudioSource and ChangeSceneManager.
        managers = Thing("Managers", 0, 0, typeof(AudioSource), typeof(ChangeSceneManager));
        // Through dynamic, GameManager and SurvivalGameManager both need members with these five
        // names; neither type is checked when this compiles.
        dynamic game = managers.AddComponent(gameManager);
        game.gameOverCanvas = hud.gameOver;
        game.pauseCanvas = hud.pause;
        game.countdownCanvas = hud.countdown;
        game.highestWaveNumber = hud.best;
        game.countdownText = hud.countdownText;

        soldier = Thing("Soldier", 0, soldierY, typeof(Rigidbody2D), typeof(CircleCollider2D), typeof(Animator), typeof(AudioSource));
        soldier.GetComponent<Rigidbody2D>().drag = 5f;
        soldier.GetComponent<CircleCollider2D>().radius = 0.4f;
        // ShotSpawn is a child of the soldier placed 0.8 above his centre, 0.4 beyond his
        // collider's edge.
        var shotSpawn = new GameObject("ShotSpawn").transform;
        shotSpawn.parent = soldier.transform;
        shotSpawn.localPosition = new Vector3(0, 0.8f, 0);
        dynamic player = soldier.AddComponent(playerController);
        player.managers = managers;
        player.joystickBG = hud.stick;
        player.shotSpawn = shotSpawn;
        player.shotSound = new AudioClip("Shot");
        player.pickUp = new AudioClip("PickUp");
        player.speed = 20f;
        player.smooth = 10f;
        // The bullet is built complete and then taken out of the scene, so it serves only as the
        // template handed to the player script.
        var bullet = Engine.Prefab(Thing("Bullet", 0, 0, typeof(Rigidbody2D), typeof(CircleCollider2D), typeof(BulletMover)));
        bullet.GetComponent<CircleCollider2D>().radius = 0.1f;
        bullet.GetComponent<BulletMover>().speed = 50f;
        player.bullet = bullet;
        player.bomb = Bomb();

        // The camera starts 3 units above the soldier and 10 back: (0, -2, -10) in DefendBase and
        // (0, 3, -10) in Survival.
        var camera = Thing("Main Camera", 0, 0, typeof(Camera), typeof(CameraController)).GetComponent<CameraController>();
        camera.transform.localPosition = new Vector3(0, soldierY + 3, -10);
        camera.player = soldier;
        camera.limits = new Limits { xMin = -3, xMax = 3, yMin = -4, yMax = 4, zMin = -10 };
        return hud;
    }

    static GameObject Bomb()
    {
        // The bomb's collider is a trigger with radius 3, and its four fuse and explosion sprites
        // are handed to BombController below.
        var bomb = Engine.Prefab(Thing("Bomb", 0, 0, typeof(CircleCollider2D), typeof(SpriteRenderer), typeof(AudioSource), typeof(BombController)));
        bomb.transform.localScale = new Vector3(0.5f, 0.5f, 1);
        var blast = bomb.GetComponent<CircleCollider2D>();
        blast.isTrigger = true;
        blast.radius = 3f;
        bomb.GetComponent<SpriteRenderer>().sprite = new Sprite("bomb");
        var fuse = bomb.GetComponent<BombController>();
        fuse.bip = new AudioClip("Beep");
        fuse.explode = new AudioClip("Explosion");
        fuse.bomb_1 = new Sprite("bomb_1");
        fuse.bomb_2 = new Sprite("bomb_2");
        fuse.bomb_3 = new Sprite("bomb_3");
        fuse.explosion = new Sprite("explosion");
        return bomb;
    }

    /// <summary>
    /// Both BombSpawner and SurvivalBombSpawner must have these four member names, since they are
    /// bound at run time.
    /// </summary>
    static void Bombs(dynamic spawner, Hud hud)
    {
        spawner.bombSpawners = Points("BombSpawn", (-4, 3), (4, -3));
        spawner.bombPickUp = Pickup("BombPick");
        spawner.bombImage = hud.bombImage;
        spawner.bombSpawnMessage = hud.bombMessage;
    }

    static GameObject Pickup(string name)
    {
        // A pickup is only a trigger collider taken out of the scene; its name is all that tells
        // heart from bomb pickup.
        var pickup = Engine.Prefab(Thing(name, 0, 0, typeof(CircleCollider2D)));
        pickup.GetComponent<CircleCollider2D>().isTrigger = true;
        return pickup;
    }

    static GameObject[] Zombies(Type controller) => ZombieKinds.Select(kind =>
    {
        var zombie = Thing(kind.name, 0, 0, typeof(Rigidbody2D), typeof(CircleCollider2D), typeof(Animator), typeof(AudioSource));
        // Each zombie prefab is tagged "Enemy" before it becomes a template.
        zombie.tag = "Enemy";
        // The life dot is a green interface child placed 0.6 above the zombie's centre, and the
        // controller is given it as lifeDot.
        var lifeDot = Ui("LifeDot", zombie, 0, 0.6f, typeof(Image)).GetComponent<Image>();
        lifeDot.color = new Color32(0, 255, 0, 255);
        dynamic script = zombie.AddComponent(controller);
        script.lifeDot = lifeDot;
        script.shotHit = new AudioClip("ZombieHit");
        script.speed = kind.speed;
        script.hits = kind.hits;
        // Only the survival controller gets smooth; DefendBase zombies keep the value their script
        // starts with.
        if (controller == typeof(SurvivalZombieController))
            script.smooth = 5f;
        // Prefab walks the whole tree, so the LifeDot child leaves the scene along with the
        // zombie.
        return Engine.Prefab(zombie);
    }).ToArray();

    static Slider HealthBar(Hud hud, string name, out Image fill)
    {
        // The bar sits at bottom centre, (240, 40), with its green fill as a child.
        var bar = Ui(name, hud.canvas, 240, 40, typeof(Slider));
        fill = Ui(name + "Fill", bar, 0, 0, typeof(Image)).GetComponent<Image>();
        fill.color = new Color32(0, 255, 0, 255);
        return bar.GetComponent<Slider>();
    }

    /// <summary>
    /// ObjectsHealthBar and SurvivalPlayerHealthBar share these five member names, so one helper
    /// gives the gates and the soldier the same values.
    /// </summary>
    static void Health(dynamic health, Slider slider, Image fill)
    {
        health.healthBar = slider;
        health.healthBarImage = fill;
        health.healthAmount = 100f;
        health.damage = 5f;
        health.coolDown = 1f;
    }

    static void Music(string scene)
    {
        // Each scene gets its own music object, whose clip is named after the scene, such as
        // "DefendBaseMusic".
        var music = new GameObject("Music", typeof(AudioSource), typeof(BGMusic));
        music.GetComponent<BGMusic>().bgMusic = new AudioClip(scene + "Music");
    }

    /// <summary>
    /// Names count from 1: Points("BombSpawn", (-4, 3), (4, -3)) makes BombSpawn1 at (-4, 3) and
    /// BombSpawn2 at (4, -3).
    /// </summary>
    static GameObject[] Points(string name, params (float x, float y)[] places) =>
        places.Select((p, i) => Thing(name + (i + 1), p.x, p.y)).ToArray();

    static GameObject Thing(string name, float x, float y, params Type[] types)
    {
        var go = new GameObject(name, types);
        go.transform.localPosition = new Vector3(x, y, 0);
        return go;
    }

    static GameObject Ui(string name, GameObject parent, float x, float y, params Type[] types)
    {
        // RectTransform is always appended, and the casts to RectTransform in Battle depend on it.
        var go = new GameObject(name, types.Append(typeof(RectTransform)).ToArray());
        go.transform.parent = parent?.transform;
        go.transform.localPosition = new Vector3(x, y, 0);
        return go;
    }

    static GameObject Label(GameObject parent, string name, float x, float y, string text)
    {
        var label = Ui(name, parent, x, y, typeof(Text));
        label.GetComponent<Text>().text = text;
        return label;
    }
}
