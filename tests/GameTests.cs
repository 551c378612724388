/*
 * Gameplay rules are checked headlessly through the same Engine, Scenes and input-action hooks
 * that the console player drives. Each test first calls Load, which registers scenes, resets the
 * time scale to 1, loads a scene and caches the player and its UI controller in fields. Time
 * advances only through Run, in 1/60 s frames. Press and Turn apply an input and then let a couple
 * of frames pass so the game reacts. Parallel runs are disabled because Time.timeScale, the loaded
 * scene and the input actions are global.
 */
using TMPro;
using UnityEngine;
using UnityEngine.InputSystem;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GameTests
{
    PlayerController player;
    UIController ui;

    void Load(string scene)
    {
        Scenes.Register();
        // Parrying sets the time scale to 0.5, so it is reset here; otherwise a test that ends
        // mid-parry would slow down the next one.
        Time.timeScale = 1;
        Engine.Load(scene);
        player = GameObject.Find("Player").GetComponent<PlayerController>();
        ui = player.UI.GetComponent<UIController>();
    }

    static void Run(float seconds)
    {
        // The step count is the first integer not below seconds*60. Run(0.02f) gives 1.2, so two
        // steps run (i = 0 and 1); Run(0.5f) gives 30 steps.
        for (int i = 0; i < seconds * 60; i++) Engine.Step(1 / 60f);
    }

    static void Press(string action)
    {
        InputSystem.actions[action].Press();
        Run(0.02f);
    }

    static void Turn(float yaw, float pitch)
    {
        Scenes.Turn(yaw, pitch);
        Run(0.02f);
    }

    /// <summary>
    /// With FindObjectsSortMode.None the order is unspecified, so Shots()[0] is only meaningful
    /// while a single shot exists.
    /// </summary>
    static ProjectileController[] Shots() => Object.FindObjectsByType<ProjectileController>(FindObjectsSortMode.None);

    /// <summary>
    /// Waits frame by frame until a shot exists and its z is at or behind the force field's z, then
    /// parries it. This loops forever if no shot ever arrives.
    /// </summary>
    ProjectileController CatchShot()
    {
        while (Shots().Length == 0 || Shots()[0].transform.position.z > player.forceField.transform.position.z) Run(0.02f);
        Press("Parry");
        return Shots()[0];
    }

    [Fact]
    public void MoveWalksAlongTheFacingAndJumpLiftsOnlyFromTheGround()
    {
        Load("Game");
        // A 90° yaw makes forward input walk along +x; half a second of walking should land x
        // between 1.8 and 2.1.
        Turn(90, 0);
        InputSystem.actions["Move"].Hold(new Vector2(0, 1));
        Run(0.5f);
        Assert.InRange(player.transform.position.x, 1.8f, 2.1f);
        Assert.Equal(1, player.audioWalk.volume);
        // Hold(null) releases the held value.
        InputSystem.actions["Move"].Hold(null);
        Press("Jump");
        Run(0.3f);
        Assert.InRange(player.transform.position.y, 1.8f, 2.2f);
        // A press while airborne must not add lift: vertical velocity stays between 1 and 2.
        Press("Jump");
        Assert.InRange(player.rb.linearVelocity.y, 1, 2);
    }

    [Fact]
    public void ParryCatchesAShotAndReleaseSendsItUnderTheCrosshair()
    {
        Load("Tutorial");
        // Invulnerability stops the health drain, so only parry behaviour is under test.
        player.isInvulnerable = true;
        ProjectileController shot = CatchShot();
        Vector3 caught = shot.transform.position;
        Assert.True(shot.stopped && player.isParrying && ui.crosshair.enabled && ui.warning.enabled);
        // Holding a caught shot halves game time.
        Assert.Equal(0.5f, Time.timeScale);
        Turn(90, 0);
        // The caught shot stays put while the view turns; on release it leaves along the new
        // facing, +x.
        Assert.Equal(caught, shot.transform.position);
        Press("Release");
        Assert.True(shot.transform.forward.x > 0.9f && !player.isParrying && !ui.crosshair.enabled);
        Assert.Equal(1, Time.timeScale);
        Run(1.4f);
        Assert.Equal(25, player.score);
        Assert.InRange(ui.battery.value, 0.2f, 0.8f);
        // A parry right after a release is refused while on cooldown.
        Press("Parry");
        Assert.False(player.isParrying);
        Run(12);
        Assert.Equal(75, player.score);
        Assert.DoesNotContain(shot, Shots());
        Press("Parry");
        Assert.True(player.isParrying);
        // Release is pressed without Press's extra frames and followed by one 1 s step, so the
        // cooldown has to progress by elapsed time. After 1.1 s more, parrying works again.
        InputSystem.actions["Release"].Press();
        Engine.Step(1);
        Run(1.1f);
        Press("Parry");
        Assert.True(player.isParrying);
    }

    [Fact]
    public void TurretFacesThePlayerAndFiresAfter2SecondsEveryAtkSpeed()
    {
        Load("Tutorial");
        var turret = GameObject.Find("Turret").GetComponent<EnemyController>();
        Vector3 aim = (player.transform.position - turret.transform.position).normalized;
        // At 1.9 s the turret already faces the player but has not fired; by 2.1 s exactly one
        // shot flies along that aim.
        Run(1.9f);
        Assert.Equal(aim, turret.body.transform.forward);
        Assert.Empty(Shots());
        Run(0.2f);
        Assert.Equal(aim, Assert.Single(Shots()).transform.forward);
        Run(turret.atkSpeed);
        Assert.Single(Shots());
    }

    [Fact]
    public void AShotCosts25HealthAndAnUnparriedOneIsGoneAfter2Ricochets()
    {
        Load("Tutorial");
        player.isInvulnerable = true;
        // Invulnerability blocks only the drain: the shot fired at 2 s still costs 25, taking
        // health from 100 to 75.
        Run(3.5f);
        Assert.Equal(75, player.health);
        Assert.Empty(Shots());
        var prefab = GameObject.Find("Turret").GetComponent<EnemyController>().projectile;
        // With the turret off, the only shot is the one placed at (-10, 3, -10) with yaw 90,
        // heading +x.
        GameObject.Find("Turret").SetActive(false);
        var shot = Object.Instantiate(prefab, new Vector3(-10, 3, -10), Quaternion.Euler(0, 90, 0)).GetComponent<ProjectileController>();
        Run(5);
        // After 5 s it is travelling -x, so it has bounced; by 11 s it is gone and scored nothing.
        Assert.True(shot.transform.forward.x < -0.9f);
        Run(6);
        Assert.DoesNotContain(shot, Shots());
        Assert.Equal(0, player.score);
    }

    [Fact]
    public void AParriedShotKillsTheTurretAndEndsTheTutorial()
    {
        Load("Tutorial");
        player.isInvulnerable = true;
        // Starting at 50 health, the turret kill is expected to give +20 health (70) and +200
        // score.
        player.health = 50;
        CatchShot();
        Turn(0, 7);
        Press("Release");
        Run(1.5f);
        Assert.Equal(200, player.score);
        Assert.Equal(70, player.health);
        Assert.Null(GameObject.Find("Instructions"));
        Scenes.Click("Game");
        Assert.Equal("Game", Engine.loadedScene);
    }

    [Fact]
    public void SpawnersKeep3TurretsAndOneMorePerMinuteAndAddThemFasterLater()
    {
        Load("Game");
        player.enabled = false;
        int Turrets(float seconds)
        {
            Run(seconds);
            return GameObject.FindGameObjectsWithTag("Enemy").Length;
        }
        Assert.Equal(3, Turrets(0.02f));
        // 150 s is two and a half minutes, so within two frames the floor rises from 3 to 5
        // turrets, one extra per full minute. The counts of 8 and 11 that follow check that
        // turrets keep arriving faster later.
        ui.time = 150;
        Assert.Equal(5, Turrets(0.02f));
        Assert.Equal(8, Turrets(2));
        Assert.Equal(11, Turrets(6.1f));
    }

    [Fact]
    public void HudShowsTimeHealthAndTheScoreScramblingIntoTheNewNumber()
    {
        Load("Game");
        // 64 s shows as "01:04". After -40 the health is 60, so the bar's x scale is 0.6.
        ui.time = 64;
        player.ChangeHealth(-40);
        player.IncreaseScore(250);
        Run(0.02f);
        Assert.Equal("01:04", ui.timer.text);
        Assert.Equal(player.health / 100, ui.hp.transform.localScale.x);
        // Right after a score change the text holds three scrambled characters, the length of
        // "250", and it settles to the real number within a second.
        Assert.Equal(3, ui.score.text.Length);
        Assert.NotEqual("250", ui.score.text);
        Run(1);
        Assert.Equal("250", ui.score.text);
    }

    [Fact]
    public void HealthDrainsUnlessInvulnerableAndAtZeroTheDeathScreenShows()
    {
        Load("Game");
        player.isInvulnerable = true;
        Run(1);
        Assert.Equal(100, player.health);
        player.isInvulnerable = false;
        Run(1);
        // Without invulnerability, health drains by about 2 per second.
        Assert.InRange(player.health, 97.9f, 98.1f);
        player.IncreaseScore(300);
        ui.time = 83;
        Run(0.02f);
        player.health = 0;
        Run(3.1f);
        var death = player.Death.GetComponent<UIDController>();
        // The score reads as Kb and the 83 s time as 01:23, with the fade fully opaque, HUD
        // hidden, spawners removed and the cursor freed.
        Assert.Equal("Test Concluded.\nData: 300 Kb\nin 01:23", death.deathText.text);
        Assert.Equal(1, death.fadeImage.color.a);
        Assert.False(player.UI.activeSelf);
        Assert.Empty(Object.FindObjectsByType<Spawner>(FindObjectsSortMode.None));
        Assert.Equal(CursorLockMode.None, Cursor.lockState);
    }

    [Fact]
    public void PickupsApplyTheirEffect2SecondsLaterForTheirDuration()
    {
        // Each row names both the pickup object and the power-up, a reader for the stat it
        // changes, and the expected value while it is active. Heal is the only effect that lasts.
        var table = new (string type, System.Func<PlayerController, float> read, float during)[]
        {
            ("Heal", p => p.health, 70),
            ("Speed", p => p.speed, 7),
            ("Invulnerability", p => p.isInvulnerable ? 1 : 0, 1),
            ("ParryBoost", p => p.parryCooldown, 0.5f),
            ("ForceFieldScale", p => p.forceField.transform.localScale.x, 2),
            ("ForceFieldScaleDebuff", p => p.forceField.transform.localScale.x, 0.5f),
            ("InvertedMovement", p => p.speed, -4),
        };
        foreach (var (type, read, during) in table)
        {
            Load("Game");
            GameObject.Find("Spawners").SetActive(false);
            foreach (GameObject turret in GameObject.FindGameObjectsWithTag("Enemy")) turret.SetActive(false);
            (player.health, player.isInvulnerable) = (50, type == "Heal");
            float before = read(player);
            player.transform.position = GameObject.Find(type).transform.position;
            Run(1.9f);
            Assert.Equal(before, read(player));
            Assert.Equal("Power Up: " + type, GameObject.Find("PowerUpText").GetComponent<TextMeshProUGUI>().text);
            Run(0.2f);
            Assert.Equal(during, read(player));
            Run(5);
            Assert.Equal(type == "Heal" ? during : before, read(player));
        }
        var power = player.GetComponent<PowerUpManager>();
        // Direct calls follow: overlapping speed effects that end together must leave the base
        // speed of 4.
        power.ForceFieldScaleDebuff(Vector3.one * 5, 1);
        Assert.Equal(0.1f, player.forceField.transform.localScale.x);
        power.SpeedBoost(3, 5);
        power.InvertedMovement(-8, 5);
        Run(5.1f);
        Assert.Equal(4, player.speed);
    }

    [Fact]
    public void TheLoopClipTakesOverWhenTheIntroEnds()
    {
        Load("Game");
        var music = GameObject.Find("Music").GetComponent<AudioSource>();
        // The intro clip plays for about 5 s, then the looping clip replaces it.
        Run(4.9f);
        Assert.Equal("intro", music.clip.name);
        Run(0.2f);
        Assert.True(music.clip.name == "loop" && music.loop);
    }

    [Fact]
    public void RetryOnTheDeathScreenLoadsAFreshGame()
    {
        Load("Game");
        // The death screen's retry loads a new Player object at full health with the cursor locked
        // again.
        player.health = 0;
        Run(0.02f);
        Scenes.Click("Game");
        Run(0.02f);
        var fresh = GameObject.Find("Player").GetComponent<PlayerController>();
        Assert.True(fresh != player && fresh.health > 99 && !fresh.Death.activeSelf);
        Assert.Equal(CursorLockMode.Locked, Cursor.lockState);
    }

    [Fact]
    public void ViewBobsWhileMovingAndSettlesAndTheGunSwaysWithLook()
    {
        Load("Game");
        Transform camera = Camera.main.transform, gun = GameObject.Find("Gun").transform;
        // Strafing while looking right must bob the camera and sway the gun. Five seconds after
        // the input is released, the bob is below a fiftieth of its size and the gun is back near
        // rest.
        InputSystem.actions["Move"].Hold(new Vector2(1, 0));
        InputSystem.actions["Look"].Hold(new Vector2(5, 0));
        Run(0.5f);
        float bob = camera.localPosition.magnitude;
        Assert.True(bob > 0.01f && gun.localRotation.y > 0.01f);
        InputSystem.actions["Move"].Hold(null);
        InputSystem.actions["Look"].Hold(null);
        Run(5);
        Assert.True(camera.localPosition.magnitude < bob / 50 && gun.localRotation.y < 0.001f);
    }
}
