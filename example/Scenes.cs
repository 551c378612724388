// The host's part that Unity's scene files would hold: the scenes "Game" and "Tutorial", built in code.
using System.Linq;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

// Stands for Cinemachine: turns the head to its angles and keeps it at the player's eyes.
public class CameraRig : MonoBehaviour
{
    /// <summary>
    /// The transform the head follows. Update reads it every frame, so it must be set before the
    /// first one, as Build does right after adding the rig.
    /// </summary>
    public Transform player;
    /// <summary>
    /// Angles in degrees, written by Scenes.Turn and applied on the next Update. Pitch is used as
    /// the x angle and yaw as the y angle.
    /// </summary>
    public float yaw, pitch;

    void Update()
    {
        // Eyes sit 0.6 above the player's centre: a player at y 0.9 puts the head at 1.5, the same
        // place Build first puts it. The head has no parent, so this is a world position.
        transform.position = player.position + Vector3.up * 0.6f;
        transform.rotation = Quaternion.Euler(pitch, yaw, 0);
    }
}

// Stands for a UI Button's OnClick: the scene that its SceneChanger loads.
public class OnClick : MonoBehaviour
{
    public string scene;
}

/// <summary>
/// Builds both scenes in code for Engine.Load and lets the host click a scene button or turn the
/// head.
/// </summary>
public static class Scenes
{
    public static void Register()
    {
        // Register must run before Engine.Load is asked for either name, or the lookup there
        // throws. The lambdas make each load build a fresh set of objects after Load has removed
        // the old ones.
        Engine.scenes["Game"] = () => Build(true);
        Engine.scenes["Tutorial"] = () => Build(false);
    }

    // Clicks the shown button that loads the scene, as its OnClick would.
    public static void Click(string scene) =>
        Object.FindObjectsByType<OnClick>(FindObjectsSortMode.None).First(b => b.scene == scene).GetComponent<SceneChanger>().ChangeScene(scene);

    public static void Turn(float yaw, float pitch)
    {
        // The head is found by the name Build gives it. If no active object has that name, Find
        // returns null and this line throws.
        var rig = GameObject.Find("Head").GetComponent<CameraRig>();
        (rig.yaw, rig.pitch) = (yaw, pitch);
    }

    /// <summary>
    /// The parent is set before the local position and scale, so both are relative to it, or world
    /// values when it is null. The plain Collider added for box takes its size from the scale, so
    /// the floor's 30×1×30 scale is also its box.
    /// </summary>
    static GameObject Make(string name, Vector3 position, Vector3 scale, Transform parent = null, bool box = false)
    {
        var g = new GameObject(name);
        g.transform.parent = parent;
        g.transform.localPosition = position;
        g.transform.localScale = scale;
        if (box) g.AddComponent<Collider>();
        return g;
    }

    static T Child<T>(string name, GameObject parent) where T : Component, new() => Make(name, Vector3.zero, Vector3.one, parent.transform).AddComponent<T>();

    static AudioClip Clip(string name, float length) => new AudioClip { name = name, length = length };

    /// <summary>
    /// Scenes.Click searches for the OnClick marker and calls the SceneChanger beside it, so a
    /// button needs both.
    /// </summary>
    static void Button(GameObject g, string scene)
    {
        g.AddComponent<SceneChanger>();
        g.AddComponent<OnClick>().scene = scene;
    }

    /// <summary>
    /// game is true for "Game" and false for "Tutorial". The scenes differ only in the turret's
    /// fate, the enemy's isTutorial flag and the final block: spawners and pickups, or the
    /// tutorial's button and text.
    /// </summary>
    static void Build(bool game)
    {
        // The floor spans y -1 to 0, so its top is at 0, and it runs from -15 to 15 on x and z.
        Make("Floor", new Vector3(0, -0.5f, 0), new Vector3(30, 1, 30), box: true).tag = "Map";
        for (int i = 0; i < 4; i++)
        {
            // Walls 0 and 1 go to x = 16 and -16, walls 2 and 3 to z = 16 and -16. Being 2 thick,
            // their inner faces meet the floor's edge at ±15, and they reach from y -0.5 to 4.5.
            float side = i % 2 == 0 ? 16 : -16;
            Make("Wall", i < 2 ? new Vector3(side, 2, 0) : new Vector3(0, 2, side), i < 2 ? new Vector3(2, 5, 34) : new Vector3(34, 5, 2), box: true).tag = "Map";
        }

        GameObject projectile = Make("Projectile", Vector3.zero, Vector3.one * 0.2f, box: true);
        // Layer 2 is the layer LayerMask.GetMask calls "Ignore Raycast". A raycast whose mask
        // leaves out that bit passes through shots.
        projectile.layer = 2;
        projectile.AddComponent<Rigidbody>().useGravity = false;
        var shot = projectile.AddComponent<ProjectileController>();
        shot.maxSpeed = 6;
        // Engine.Prefab takes the hit effect and then the shot out of the scene. They appear only
        // as copies made by Object.Instantiate.
        shot.particleHit = Engine.Prefab(new GameObject("Hit"));
        Engine.Prefab(projectile);

        GameObject turret = Make("Turret", new Vector3(0, 0.5f, 8), Vector3.one, box: true);
        turret.tag = "Enemy";
        var enemy = turret.AddComponent<EnemyController>();
        // This points at the projectile template, which is outside the turret's tree. A copied
        // turret therefore keeps pointing at the same template, not at a copy.
        enemy.projectile = projectile;
        enemy.body = Make("Body", new Vector3(0, 0.3f, 0), Vector3.one * 0.6f, turret.transform);
        enemy.health = 1;
        enemy.atkSpeed = 5;
        enemy.isTutorial = !game;
        // In the game, the placed turret leaves the scene and serves only as the template handed
        // to the spawners. In the tutorial it stays as the one turret, 8 ahead of the player's
        // start.
        if (game) Engine.Prefab(turret);

        GameObject player = Make("Player", new Vector3(0, 0.9f, 0), Vector3.one);
        player.tag = "Player";
        // The collider is 1.8 tall and centred at 0.9, so the player's feet start at y 0, on the
        // floor's top.
        player.AddComponent<BoxCollider>().size = new Vector3(1, 1.8f, 1);
        var pc = player.AddComponent<PlayerController>();
        pc.rb = player.AddComponent<Rigidbody>();
        player.AddComponent<PowerUpManager>();
        // The object has two AudioSources, and GetComponent would return only the first, so each
        // is kept in its own field.
        pc.audioSrc = player.AddComponent<AudioSource>();
        pc.audioWalk = player.AddComponent<AudioSource>();
        pc.audioWalk.clip = pc.walk = Clip("walk", 1);
        pc.activate = Clip("activate", 0.5f);
        pc.deactivate = Clip("deactivate", 0.5f);
        pc.shot = Clip("shot", 0.5f);
        pc.turrethit = Clip("turrethit", 0.5f);
        pc.speed = 4;
        pc.activeFF = new Material { name = "ActiveFF" };
        pc.inactiveFF = new Material { name = "InactiveFF" };
        // The force field sits 1.5 ahead of the player. Its collider starts disabled, so physics
        // skips it until it is enabled. As a child with no Rigidbody of its own, it moves with the
        // player's body and never touches the player.
        pc.forceField = Make("ForceField", new Vector3(0, 0, 1.5f), Vector3.one, player.transform);
        pc.forceField.layer = 2;
        var field = pc.forceField.AddComponent<BoxCollider>();
        field.size = Vector3.one * 1.5f;
        field.enabled = false;
        pc.ffMesh = Child<Renderer>("FFMesh", pc.forceField).gameObject;

        // The head is a root object, not the player's child: CameraRig moves it each frame, and
        // Scenes.Turn finds it by this name.
        pc.head = Make("Head", new Vector3(0, 1.5f, 0), Vector3.one);
        pc.head.AddComponent<CameraRig>().player = player.transform;
        var camera = Child<Camera>("Camera", pc.head).gameObject;
        camera.tag = "MainCamera";
        var bobbing = camera.AddComponent<ViewBobbing>();
        bobbing.amount = 0.05f;
        bobbing.frequency = 10;
        bobbing.smooth = 10;
        var sway = Child<Sway>("Gun", camera);
        // These private fields are set by name through reflection. If either is renamed, GetField
        // returns null and Build throws here.
        typeof(Sway).GetField("smooth", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(sway, 8f);
        typeof(Sway).GetField("swayMultiplier", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(sway, 2f);

        pc.UI = new GameObject("UI");
        var ui = pc.UI.AddComponent<UIController>();
        ui.timer = Child<TextMeshProUGUI>("Timer", pc.UI);
        ui.score = Child<TextMeshProUGUI>("Score", pc.UI);
        ui.score.gameObject.AddComponent<ScrambleText>().textComponent = ui.score;
        ui.battery = Child<Slider>("Battery", pc.UI);
        ui.battery.value = 1;
        ui.fullCharge = Child<Image>("FullCharge", pc.UI);
        ui.crosshair = Child<Image>("Crosshair", pc.UI);
        ui.hp = Child<Image>("HP", pc.UI);
        ui.warning = Child<Image>("Warning", pc.UI);
        pc.warning = ui.warning.gameObject;
        // Each pickup in the game gets this text; in the tutorial it is made but handed to none.
        var powerUpText = Child<TextMeshProUGUI>("PowerUpText", pc.UI);

        pc.Death = new GameObject("Death");
        var death = pc.Death.AddComponent<UIDController>();
        death.deathText = Child<TextMeshProUGUI>("DeathText", pc.Death);
        death.fadeImage = Child<Image>("Fade", pc.Death);
        Button(pc.Death, "Game");
        // The death panel starts hidden. While it is inactive, Scenes.Click("Game") can't find its
        // button, because only active objects are searched.
        pc.Death.SetActive(false);

        var music = new GameObject("Music").AddComponent<MusicController>();
        music.music = music.gameObject.AddComponent<AudioSource>();
        music.music.clip = Clip("intro", 5);
        music.music.Play();
        music.loop = Clip("loop", 30);

        if (game)
        {
            var manager = new GameObject("Spawners").AddComponent<SpawnerManager>();
            manager.ent = turret;
            for (int i = 0; i < 3; i++)
            {
                // Spawner 0 goes to (-9, 0, 10), spawner 1 to (9, 0, 10) and spawner 2 to (0, 0,
                // -10), each 6×1×6 and a child of the manager.
                var spawner = Make("Spawner" + i, new Vector3(i == 2 ? 0 : i * 18 - 9, 0, i == 2 ? -10 : 10), new Vector3(6, 1, 6), manager.transform).AddComponent<Spawner>();
                spawner.enemy = turret;
                spawner.interval = 30;
            }
            // Entry i goes to the PowerType whose value is i, so this order must follow the
            // enum's. Each pair is (value, duration).
            var effects = new (float value, float duration)[] { (20, 0), (3, 5), (0, 5), (0.5f, 5), (2, 5), (0.5f, 5), (-8, 5) };
            for (int i = 0; i < effects.Length; i++)
            {
                var type = (PowerUpPickup.PowerType)i;
                // Pickups stand 3 apart, from x = -9 to 9, along z = 4.
                var pickup = Make(type.ToString(), new Vector3(i * 3 - 9, 0.5f, 4), Vector3.one, box: true);
                // As triggers they receive OnTriggerEnter, and the player passes through them
                // instead of being pushed out.
                pickup.GetComponent<Collider>().isTrigger = true;
                var power = pickup.AddComponent<PowerUpPickup>();
                power.type = type;
                (power.value, power.duration) = effects[i];
                power.PowerUpText = powerUpText;
            }
        }
        else
        {
            var tutorial = new GameObject("Misc").AddComponent<Tutorial>();
            tutorial.a = Make("Continue", Vector3.zero, Vector3.one, tutorial.transform);
            Button(tutorial.a, "Game");
            // The Continue button starts hidden, so Scenes.Click("Game") finds nothing in the
            // tutorial until it is shown.
            tutorial.a.SetActive(false);
            tutorial.b = Child<TextMeshProUGUI>("Instructions", tutorial.gameObject).gameObject;
            tutorial.b.GetComponent<TextMeshProUGUI>().text = "Parry the shot, turn to the turret, Release.";
        }
    }
}
