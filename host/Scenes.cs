/*
 * Builds the game's three scenes in code and wires each script to the objects it reads. Start
 * makes one input device per player, registers one builder method per scene name, queues the main
 * menu and runs one frame so that it is built. Public fields are assigned directly; private
 * serialized ones go through Set by reflection. Match builds the pools and templates first, then
 * both teams' cars, weapons and stations, then the players, the creature and hazards, and the
 * GameManager last, after everything it is handed.
 */
using System;
using System.Reflection;
using InControl;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Builds in code what the game's Unity scenes hold, with the serialized fields the scripts read.
/// </summary>
public static class Scenes
{
    public const string MAIN_MENU = "MainMenu";

    /// <summary>
    /// One input device per player, the scenes registered, and the main menu loaded.
    /// </summary>
    public static void Start(int players)
    {
        // Clearing first means the device count always equals the number given, even if Start runs
        // again.
        InputManager.Devices.Clear();
        for (int i = 0; i < players; i++)
        {
            InputManager.Devices.Add(new InputDevice());
        }
        // Each name maps to a builder run when that scene loads; the name the loading manager uses
        // for its menu scene builds the tutorial, and SceneManager builds the match.
        SceneManager.Register(MAIN_MENU, MainMenu);
        SceneManager.Register(LoadingSceneManager.MENU_SCENE_NAME, Tutorial);
        SceneManager.Register("SceneManager", Match);
        SceneManager.LoadScene(MAIN_MENU);
        // LoadScene only queues the scene; this frame builds it, wakes its objects and runs their
        // first Start and Update.
        EngineLoop.RunFrame();
    }

    private static void MainMenu()
    {
        // Every scene makes its own LoadingSceneManager, since loading a scene removes the objects
        // of the previous one.
        Make("LoadingSceneManager").AddComponent<LoadingSceneManager>();
        MainMenuManager menu = Make("MainMenu").AddComponent<MainMenuManager>();
        Set(menu, "eventSystem", Make("EventSystem").AddComponent<EventSystem>());
        // Only the Start button is stored on the menu; the Exit button just calls ExitGame when
        // clicked.
        Set(menu, "startBtn", MakeButton("Start", menu.StartGame));
        MakeButton("Exit", menu.ExitGame);
    }

    private static void Tutorial()
    {
        Make("LoadingSceneManager").AddComponent<LoadingSceneManager>();
        Make("EventSystem").AddComponent<EventSystem>();
        InstructionsController instructions = Make("Instructions").AddComponent<InstructionsController>();
        // Only Slide1 starts active, and Play starts hidden; Next, Back and Play call the
        // controller's own methods.
        instructions.slides = new[] { Make("Slide1"), Make("Slide2"), Make("Slide3") };
        instructions.slides[1].SetActive(false);
        instructions.slides[2].SetActive(false);
        instructions.next = MakeButton("Next", instructions.Next);
        instructions.back = MakeButton("Back", instructions.Back);
        instructions.play = MakeButton("Play", instructions.Play);
        instructions.play.gameObject.SetActive(false);
    }

    /// <summary>
    /// Team one's car to the south, team two's to the north, the creature in the middle.
    /// </summary>
    private static void Match()
    {
        Make("LoadingSceneManager").AddComponent<LoadingSceneManager>();
        Make("AudioManager").AddComponent<AudioManager>();
        // The inactive cannonball template has a small trigger and a Rigidbody, so it can fire
        // OnTriggerEnter on a car; its Ball tag is what CarController checks.
        GameObject bullet = MakePart("Ball", 0, 0, 0.25f);
        bullet.tag = "Ball";
        bullet.AddComponent<Rigidbody>();
        bullet.SetActive(false);
        // The pools sit at z = -50, far from the play area, with room for 5 cannonballs and 4
        // fillers.
        SetPool(Make("BulletPool", 0, -50).AddComponent<BulletPool>(), bullet, 5);
        GameObject filler = Make("Filler");
        filler.AddComponent<FillerComponent>();
        filler.SetActive(false);
        SetPool(Make("FillersPool", 0, -50).AddComponent<FillersPool>(), filler, 4);

        CarController[] cars = new CarController[2];
        GameObject[] crosshairs = new GameObject[2];
        for (int t = 0; t < 2; t++)
        {
            // With Side, team 0's car is at (0, -8) in the south and team 1's at (0, 8) in the
            // north.
            GameObject car = Make("Car" + (t + 1), 0, Side(t) * 8);
            // The car's collider is not a trigger, but the cannonball's is, so a hit still counts.
            car.AddComponent<Collider>().radius = 1.5f;
            cars[t] = car.AddComponent<CarController>();
            // Each team's crosshair starts on the other car.
            crosshairs[t] = Make("Crosshair" + (t + 1), 0, -Side(t) * 8);
            crosshairs[t].AddComponent<Rigidbody>();
        }
        for (int t = 0; t < 2; t++)
        {
            float z = Side(t) * 8;
            // For team 0 this gives Cannon1 at (-6, -8), aimed at its crosshair; Mortar1 at (3,
            // -8), aimed at Car2; Repair1 at (-3, -8); and Boiler1 at (6, -8).
            AddWeapon("Cannon" + (t + 1), -6, z, WeaponType.cañon, crosshairs[t]);
            AddWeapon("Mortar" + (t + 1), 3, z, WeaponType.mortero, cars[1 - t].gameObject);
            RepairableComponent repair = MakePart("Repair" + (t + 1), -3, z).AddComponent<RepairableComponent>();
            // Index 0 becomes PlayerTeam.one and index 1 becomes two.
            repair.objectTeam = (PlayerTeam)t;
            Set(repair, "car", cars[t]);
            MakePart("Boiler" + (t + 1), 6, z).AddComponent<RefilableComponent>();
        }

        int count = InputManager.Devices.Count;
        PlayerManager[] players = new PlayerManager[count];
        GameObject[] spawns = new GameObject[count];
        for (int i = 0; i < count; i++)
        {
            // The same split as GameManager.SetControllers: the first half is team one.
            int t = count == 1 || i < count / 2 ? 0 : 1;
            // Team members stand 3 apart from x = -1.5: with 4 players, P1 and P2 are at -1.5 and
            // 1.5 on z = -4, and P3 and P4 are at the same x on z = 4.
            float x = -1.5f + 3 * (t == 0 ? i : i - count / 2);
            // The spawn point is the player's own starting spot.
            spawns[i] = Make("Spawn" + (i + 1), x, Side(t) * 4);
            GameObject player = Make("Player" + (i + 1), x, Side(t) * 4);
            player.tag = "Player";
            player.AddComponent<Rigidbody>();
            player.AddComponent<Collider>();
            player.AddComponent<SpriteRenderer>();
            players[i] = player.AddComponent<PlayerManager>();
            players[i].playerAnim = player.AddComponent<Animator>();
            players[i].ballsIcon = Make(player.name + "BallsIcon", x, Side(t) * 4);
            players[i].carbonIcon = Make(player.name + "CarbonIcon", x, Side(t) * 4);
            // Every player of a team shares that team's one crosshair and its Rigidbody.
            Set(players[i], "crosshair", crosshairs[t]);
            Set(players[i], "rbCrosshair", crosshairs[t].GetComponent<Rigidbody>());
        }

        GameObject creature = MakePart("Creature", 0, 0);
        creature.AddComponent<Animator>();
        CollectablesSpawn spawner = creature.AddComponent<CollectablesSpawn>();
        // The two collectables start inactive, in reserve, so the spawner's three points begin
        // empty.
        spawner.spawnPoints = new[] { Make("CollectablePoint1", -4, 0), Make("CollectablePoint2", 4, 0), Make("CollectablePoint3", 0, 2) };
        spawner.balls = MakeCollectable("Cannonball", CollectableType.Ball);
        spawner.carbon = MakeCollectable("Coal", CollectableType.Carbon);
        // The hole and the death zone are triggers told apart only by their tags, at x = -9 and x
        // = 9.
        MakePart("Hole", -9, 0).tag = "DeathHole";
        MakePart("DeathZone", 9, 0).tag = "DeathZone";
        GameObject barrel = Make("Barrel", -6, 3);
        barrel.AddComponent<Rigidbody>();
        barrel.AddComponent<MovableObjects>().punchForce = 50;

        // An empty material and empty textures are assigned so that the post-process fields are
        // not null when OnRenderImage runs.
        PostProcessExample postProcess = Make("Camera", 0, -20).AddComponent<PostProcessExample>();
        postProcess.PostProcessMat = new Material();
        postProcess.renderText = new Texture();
        postProcess.maskText = new Texture();
        postProcess.filterText = new Texture();

        // Objects wake in the order they were made, so the GameManager's Awake runs after every
        // other object in the scene.
        GameObject manager = Make("GameManager");
        GameManager game = manager.AddComponent<GameManager>();
        game.player = players;
        game.playersCarsReferences = cars;
        game.playersSpawns = spawns;
        game.globalLight = Make("GlobalLight");
        game.finishGameContainer = Make("FinishPanel");
        // The finish panel starts hidden.
        game.finishGameContainer.SetActive(false);
        manager.AddComponent<GameManagerUI>().timeText = Make("TimeText").AddComponent<TextMeshProUGUI>();
    }

    /// <summary>
    /// Team 0 is -1 (south), and any other team is 1 (north).
    /// </summary>
    private static float Side(int team) => team == 0 ? -1 : 1;

    private static GameObject Make(string name, float x = 0, float z = 0)
    {
        GameObject gameObject = new GameObject(name);
        // Height is always 0; everything is laid out on the x-z plane.
        gameObject.transform.position = new Vector3(x, 0, z);
        return gameObject;
    }

    /// <summary>
    /// An object with a trigger that players walk into.
    /// </summary>
    private static GameObject MakePart(string name, float x, float z, float radius = 1)
    {
        // Triggers get a radius of 1 unless one is given.
        GameObject part = Make(name, x, z);
        Collider collider = part.AddComponent<Collider>();
        collider.radius = radius;
        collider.isTrigger = true;
        return part;
    }

    private static void AddWeapon(string name, float x, float z, WeaponType type, GameObject target)
    {
        ShootableComponent weapon = MakePart(name, x, z).AddComponent<ShootableComponent>();
        weapon.weaponType = type;
        Set(weapon, "target", target.transform);
    }

    private static CollectableComponent MakeCollectable(string name, CollectableType type)
    {
        CollectableComponent collectable = MakePart(name, 0, 0, 0.5f).AddComponent<CollectableComponent>();
        collectable.type = type;
        // This is the same state as SetAvailableState(true): in reserve and inactive.
        collectable.gameObject.SetActive(false);
        return collectable;
    }

    private static void SetPool(MonoBehaviour pool, GameObject prefab, int size)
    {
        Set(pool, "obj", prefab);
        Set(pool, "size", size);
    }

    private static Button MakeButton(string name, Action onClick)
    {
        Button button = Make(name).AddComponent<Button>();
        button.onClick.AddListener(onClick);
        return button;
    }

    /// <summary>
    /// Sets a private [SerializeField] field, as the scene file would.
    /// </summary>
    private static void Set(object target, string field, object value)
    {
        // A name that matches no non-public instance field declared on the runtime type gives null
        // here and a NullReferenceException; inherited private fields are not found.
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
    }
}
