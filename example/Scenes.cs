// The host's part, which the Unity engine and the scene files do for the real game: it builds
// MenuScene, MainScene and EndScene as their scene files would hold them, and hands the scripts the
// players' input and the contacts that the engine's physics would report. Art and sound are blank
// placeholders. The tests build their scenes with this same code.
using System.Collections.Generic;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.UI;

public static class Scenes
{
    /// <summary>
    /// How the helpers below let game time pass; the start sets its own, which prints the screens.
    /// </summary>
    public static System.Action<float> run = Engine.Run;

    public static void Register()
    {
        Engine.RegisterScene("MenuScene", BuildMenuScene);
        Engine.RegisterScene("MainScene", BuildMainScene);
        Engine.RegisterScene("EndScene", BuildEndScene);
    }

    /// <summary>
    /// Sets a serialized field by name, as the scene file would.
    /// </summary>
    public static T Set<T>(this T component, string field, object value) where T : Component
    {
        component.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).SetValue(component, value);
        return component;
    }

    /// <summary>
    /// The context that the player input hands an On... method: a button's phase, or a stick's value.
    /// </summary>
    public static InputAction.CallbackContext Input(InputActionPhase phase, float x = 0f, float y = 0f)
    {
        return new InputAction.CallbackContext(phase, new Vector2(x, y));
    }

    /// <summary>
    /// OnTriggerEnter or OnTriggerExit to the trigger, with the other object's collider.
    /// </summary>
    public static void Trigger(string message, GameObject trigger, GameObject other)
    {
        trigger.SendMessage(message, other.GetComponent<Collider>());
    }

    /// <summary>
    /// OnCollisionEnter to both objects, unless their collision is ignored.
    /// </summary>
    public static void Collide(GameObject a, GameObject b)
    {
        Collider colliderA = a.GetComponent<Collider>(), colliderB = b.GetComponent<Collider>();
        if (Physics.GetIgnoreCollision(colliderA, colliderB))
            return;
        a.SendMessage("OnCollisionEnter", new Collision(colliderB));
        b.SendMessage("OnCollisionEnter", new Collision(colliderA));
    }

    /// <summary>
    /// The ball comes into the player's pickup zone and the player presses grab.
    /// </summary>
    public static void Grab(PlayerMovement player, GameObject ball)
    {
        Trigger("OnTriggerEnter", player.GetComponentInChildren<PickupzoneScript>().gameObject, ball);
        player.OnGrab(Input(InputActionPhase.Started));
        run(0.2f);
    }

    /// <summary>
    /// The player holds throw for the given seconds and lets go; the ball leaves the pickup zone.
    /// </summary>
    public static void Throw(PlayerMovement player, float seconds)
    {
        GameObject ball = player.GetComponentInChildren<PickupzoneScript>().GetBallsInZone()[0];
        player.OnThrow(Input(InputActionPhase.Started));
        run(seconds);
        player.OnThrow(Input(InputActionPhase.Canceled));
        run(0.1f);
        Trigger("OnTriggerExit", player.GetComponentInChildren<PickupzoneScript>().gameObject, ball);
    }

    private static GameObject Make(string name, Transform parent = null, float x = 0f, float y = 0f, float z = 0f)
    {
        var g = new GameObject(name);
        g.transform.parent = parent;
        g.transform.localPosition = new Vector3(x, y, z);
        return g;
    }

    private static AudioClip Clip(string name, float seconds)
    {
        return AudioClip.Create(name, (int)(seconds * 44100), 1, 44100, false);
    }

    private static RuntimeAnimatorController Controller(string name)
    {
        return new RuntimeAnimatorController { name = name };
    }

    private static void BuildMenuScene()
    {
        Make("MenuManager").AddComponent<MenuManager>();
        AudioSource music = Make("MusicPlayer").AddComponent<AudioSource>();
        music.clip = Clip("Music", 120f);
        music.loop = true;
        music.playOnAwake = true;
        music.gameObject.AddComponent<MusicPlayerScript>();
        Make("StoreGameObject").AddComponent<StoreScript>();
    }

    private static void BuildMainScene()
    {
        Make("Floor").AddComponent<Collider>();
        Transform spawnPoint = Make("BallSpawnPoint", null, 0f, 0.5f, 0f).transform;
        Make("BallBoundary").AddComponent<Collider>().gameObject.AddComponent<BallBoundaryScript>();

        GameObject ball = Engine.MakePrefab(Make("Ball"));
        ball.tag = "Ball";
        ball.AddComponent<Rigidbody>();
        ball.AddComponent<Collider>();
        ball.AddComponent<Renderer>();
        ball.AddComponent<AudioSource>();
        Make("Glow", ball.transform).AddComponent<Light>().enabled = false;
        GameObject flames = Make("Flames", ball.transform);
        flames.AddComponent<ParticleSystem>();
        ball.AddComponent<BallScript>().Set("flames", flames)
            .Set("team1Color", new Color32(40, 90, 255, 255)).Set("team2Color", new Color32(255, 60, 40, 255)).Set("defaultColor", new Color32(230, 230, 230, 255))
            .Set("ballHitGround", Clip("BallHitGround", 0.3f)).Set("ballLevelUp", Clip("BallLevelUp", 0.5f)).Set("ballFire", Clip("BallFire", 1f));
        BallManagerScript ballManager = Make("BallManager").AddComponent<BallManagerScript>().Set("ballPrefab", ball).Set("ballSpawnPoint", spawnPoint);

        PlayerMovement player1 = BuildPlayer(1, 0f, -8f, 0f), player2 = BuildPlayer(2, 0f, 8f, 180f);
        BuildReadyTarget(player1, 1, -4f);
        BuildReadyTarget(player2, 2, 4f);
        BuildCamera(player1, 1);
        BuildCamera(player2, 2);

        Make("GameManager").AddComponent<AudioSource>().gameObject.AddComponent<GameManagerScript>()
            .Set("ballManagerScript", ballManager).Set("audioCountDown", Clip("CountDown", 3f)).Set("audioGameEnd", Clip("GameEnd", 2f))
            .Set("t1Text", Label("Team1Score", "0")).Set("t2Text", Label("Team2Score", "0")).Set("timerText", Label("Timer", "60"))
            .Set("scoresAnim", Make("Scores").AddComponent<Animator>()).Set("staminaAnim", Make("Stamina").AddComponent<Animator>())
            .Set("countdownAnim", Make("Countdown").AddComponent<Animator>())
            .Set("player1CountdownText", Make("Player1Countdown").AddComponent<TMP_Text>())
            .Set("player2CountdownText", Make("Player2Countdown").AddComponent<TMP_Text>())
            .Set("players", new[] { player1.gameObject, player2.gameObject });
    }

    private static void BuildEndScene()
    {
        PlayerMovement player1 = BuildPlayer(1, -1.5f, 0f, 180f), player2 = BuildPlayer(2, 1.5f, 0f, 180f);
        Make("EndSceneManager").AddComponent<EndSceneManager>()
            .Set("players", new[] { player1.gameObject, player2.gameObject }).Set("winnerText", Make("WinnerText").AddComponent<TMP_Text>())
            .Set("winnerAnim", Controller("Winner")).Set("loserAnim", Controller("Loser"));
    }

    private static Text Label(string name, string text)
    {
        Text label = Make(name).AddComponent<Text>();
        label.text = text;
        return label;
    }

    /// <summary>
    /// A player of team 1 or 2 with its pickup zone, grab position, laser pointer, mesh, animator with
    /// two controllers, footsteps, stamina bar and five tutorial hints in ETutSprites order.
    /// </summary>
    private static PlayerMovement BuildPlayer(int team, float x, float z, float turn)
    {
        GameObject player = Make("Player" + team, null, x, 0f, z);
        player.transform.rotation = Quaternion.Euler(0f, turn, 0f);
        player.AddComponent<Collider>();
        player.AddComponent<AudioSource>();
        GameObject zone = Make("Pickupzone", player.transform, 0f, 0.5f, 1f);
        zone.AddComponent<Collider>();
        zone.AddComponent<PickupzoneScript>();
        GameObject laser = Make("LaserPointer", player.transform, 0.4f, 1f, 0.8f);
        laser.AddComponent<LineRenderer>();
        GameObject hints = Make("TutorialSprites", player.transform, 0f, 2.5f, 0f);
        foreach (string hint in System.Enum.GetNames(typeof(ETutSprites)))
            Make(hint, hints.transform).SetActive(false);
        Make("ThrowHintText", hints.transform.GetChild(4)).AddComponent<TextMesh>().text = "HOLD";
        AudioSource footsteps = Make("Footsteps", player.transform).AddComponent<AudioSource>();
        footsteps.clip = Clip("Footstep", 0.4f);
        GameObject mesh = Make("Mesh", player.transform);
        return player.AddComponent<PlayerMovement>().Set("myTeam", (ETeam)team).Set("rb", player.AddComponent<Rigidbody>())
            .Set("pickupZone", zone.GetComponent<Collider>()).Set("grabPosition", Make("GrabPosition", player.transform, 0.4f, 1f, 0.6f).transform)
            .Set("laserPointer", laser).Set("staminaBar", Make("StaminaBar" + team).AddComponent<Image>())
            .Set("playerMesh", mesh.AddComponent<Renderer>()).Set("animator", mesh.AddComponent<Animator>())
            .Set("animators", new[] { Controller("Movement"), Controller("Aiming") })
            .Set("skinColor", new Color(0.9f, 0.7f, 0.6f, 1f)).Set("clothMainColor", team == 1 ? new Color(0.2f, 0.4f, 1f, 1f) : new Color(1f, 0.3f, 0.2f, 1f))
            .Set("clothDetailsColor", new Color(1f, 1f, 1f, 1f)).Set("headbandColor", new Color(0.1f, 0.1f, 0.1f, 1f))
            .Set("ballHitPlayer", Clip("BallHitPlayer", 0.3f)).Set("playerScream", Clip("PlayerScream", 0.8f))
            .Set("playerThrowBall", Clip("PlayerThrowBall", 0.3f)).Set("playerDodge", Clip("PlayerDodge", 0.3f)).Set("footstepAudioSource", footsteps)
            .Set("tutorialSprites", hints).Set("tutGameObjects", new List<GameObject>());
    }

    private static void BuildReadyTarget(PlayerMovement player, int team, float z)
    {
        GameObject target = Make("ReadyTarget" + team, null, 3f, 0f, z);
        target.AddComponent<Renderer>();
        target.AddComponent<Collider>();
        target.AddComponent<AudioSource>().clip = Clip("TargetHit", 1f);
        Make("Cover", target.transform);
        target.AddComponent<ReadyTargetScript>().Set("player", player.gameObject).Set("team", (ETeam)team);
    }

    private static void BuildCamera(PlayerMovement player, int team)
    {
        Transform followed = player.transform;
        GameObject camera = Make("Camera" + team, null, followed.position.x, 4f, followed.position.z - 5f * followed.forward.z);
        camera.transform.rotation = followed.rotation;
        camera.AddComponent<Camera>();
        camera.AddComponent<CameraScript>().Set("player", followed).Set("rb", camera.AddComponent<Rigidbody>());
    }
}
