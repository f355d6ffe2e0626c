// The start: loads MenuScene and plays one match the way two players with gamepads would, through
// the scripts' own public methods and the contacts that the engine's physics would report. It prints
// the texts on the screens as they change, between the scripts' own Debug.Log lines.
using System;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Program
{
    /// <summary>
    /// Last text printed for each text component, so a line prints only when that component's text
    /// first appears or changes; Play empties it whenever the active scene changes.
    /// </summary>
    private static readonly Dictionary<Component, string> shown = new Dictionary<Component, string>();
    /// <summary>
    /// Starts empty, so the first frame after MenuScene loads differs from it and prints "==
    /// MenuScene".
    /// </summary>
    private static string scene = "";

    public static int Main()
    {
        Scenes.Register();
        // Grab and Throw let time pass through run, so with Play set here the texts that change
        // during those waits are printed too.
        Scenes.run = Play;
        // LoadScene only marks the scene as pending; it is built at the end of the first frame
        // that Play runs next.
        SceneManager.LoadScene("MenuScene");
        Play(0.04f);

        // Play runs a frame between each step, so the scripts can react to the newly added gamepad
        // before Start is pressed.
        InputSystem.AddDevice<Gamepad>();
        Play(0.02f);
        Say("Start pressed with one gamepad plugged in");
        Menu().StartGame();
        Play(0.02f);
        InputSystem.AddDevice<Gamepad>();
        Play(0.02f);
        Say("Start pressed with two gamepads plugged in");
        Menu().StartGame();
        Play(0.04f);

        BallScript[] balls = UnityEngine.Object.FindObjectsOfType<BallScript>();
        Say(balls.Length + " balls: " + string.Join(" ", balls.Select(b => b.transform.position)));
        PlayerMovement[] players = UnityEngine.Object.FindObjectsOfType<PlayerMovement>();
        for (int i = 0; i < 2; i++)
        {
            Say("Player" + (i + 1) + " takes the ball in its pickup zone and throws it into its ready target");
            Scenes.Grab(players[i], balls[i].gameObject);
            Scenes.Throw(players[i], 1.2f);
            // Stands in for the physics contact: the ready target gets OnTriggerEnter with the
            // ball's collider.
            Scenes.Trigger("OnTriggerEnter", GameObject.Find("ReadyTarget" + (i + 1)), balls[i].gameObject);
            Play(0.02f);
        }
        // At the 0.02 s step this is Math.Round(3.1 / 0.02) = 155 frames.
        Play(3.1f);

        Say("Player1 charges a ball to level 3 and hits Player2");
        Scenes.Grab(players[0], balls[2].gameObject);
        Scenes.Throw(players[0], 2.6f);
        Say("Flames on the ball: " + balls[2].GetFlames().GetComponent<ParticleSystem>().isPlaying);
        // Collide sends OnCollisionEnter to the player and the ball unless their collision was set
        // to be ignored, so this can reach neither of them.
        Scenes.Collide(players[1].gameObject, balls[2].gameObject);
        Scenes.Collide(balls[2].gameObject, GameObject.Find("Floor"));
        Play(0.02f);

        Say("Player2 moves and dodges");
        // A stick value of (1, 0) in the Performed phase; the later Performed call with no values
        // passes (0, 0).
        players[1].OnMove(Scenes.Input(InputActionPhase.Performed, 1f, 0f));
        Play(0.1f);
        players[1].OnDodge(Scenes.Input(InputActionPhase.Started));
        Play(0.1f);
        players[1].OnMove(Scenes.Input(InputActionPhase.Performed));
        // fillAmount is shown with two decimals.
        Say("Player2 stamina bar: " + GameObject.Find("StaminaBar2").GetComponent<Image>().fillAmount.ToString("F2"));

        // These loops run one frame at a time until the game itself loads EndScene and then
        // MenuScene, with no limit on the number of frames.
        while (scene != "EndScene")
            Play(0.02f);
        while (scene != "MenuScene")
            Play(0.02f);
        Say("Quit pressed");
        Menu().QuitGame();
        Play(0.02f);
        return 0;
    }

    private static MenuManager Menu()
    {
        // Takes the first MenuManager found; indexing [0] throws when none exists.
        return UnityEngine.Object.FindObjectsOfType<MenuManager>()[0];
    }

    private static void Say(string line)
    {
        Console.WriteLine("> " + line);
    }

    /// <summary>
    /// Runs the frames, and after each prints a scene that loaded and the texts that changed.
    /// </summary>
    private static void Play(float seconds)
    {
        // The frame count is seconds / fixedDeltaTime rounded, so 0.1 s is 5 frames at the 0.02 s
        // step. The loop also stops once Engine.running turns false, which happens after
        // Application.Quit.
        for (int i = (int)Math.Round(seconds / Time.fixedDeltaTime); i > 0 && Engine.running; i--)
        {
            Engine.RunFrame();
            // A scene loads at the end of RunFrame, so a change shows up here right after the
            // frame that loaded it.
            if (SceneManager.GetActiveScene().name != scene)
            {
                scene = SceneManager.GetActiveScene().name;
                shown.Clear();
                Console.WriteLine("== " + scene);
            }
            // Collects Text, TMP_Text and TextMesh components alike as (component, text) pairs, so
            // one loop handles all three kinds.
            var texts = UnityEngine.Object.FindObjectsOfType<Text>().Select(t => ((Component)t, t.text))
                .Concat(UnityEngine.Object.FindObjectsOfType<TMP_Text>().Select(t => ((Component)t, t.text)))
                .Concat(UnityEngine.Object.FindObjectsOfType<TextMesh>().Select(t => ((Component)t, t.text)));
            foreach ((Component part, string text) in texts)
            {
                // Null texts are skipped. A text prints when its component is seen for the first
                // time since the last scene change, or when its text differs from the last one
                // printed.
                if (text != null && (!shown.TryGetValue(part, out string old) || old != text))
                {
                    shown[part] = text;
                    Console.WriteLine("[" + Time.time.ToString("F2") + "] " + Label(part) + ": " + text);
                }
            }
        }
    }

    /// <summary>
    /// Names a text by its root object and its own object, so a TextMesh on ThrowHintText under
    /// Player1 reads "Player1 ThrowHintText". A text sitting on a root object gives just that
    /// object's name.
    /// </summary>
    private static string Label(Component part)
    {
        Transform root = part.transform;
        while (root.parent != null)
            root = root.parent;
        return root == part.transform ? part.gameObject.name : root.gameObject.name + " " + part.gameObject.name;
    }
}
