using System.Linq;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.SceneManagement;
using Xunit;

// The engine is one static world: the tests run one at a time, each from an empty one.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts in MenuScene, built by the host's code in example/.
/// </summary>
public abstract class SceneTest
{
    protected PlayerMovement[] players;

    protected SceneTest()
    {
        Engine.Reset();
        Scenes.Register();
        SceneManager.LoadScene("MenuScene");
        Engine.Run(0.04f);
    }

    protected static string ActiveScene => SceneManager.GetActiveScene().name;
    protected static MenuManager Menu => Object.FindObjectsOfType<MenuManager>()[0];

    protected static GameObject[] Balls()
    {
        return Object.FindObjectsOfType<BallScript>().Select(b => b.gameObject).ToArray();
    }

    protected static GameObject Child(Component parent, string name)
    {
        return parent.GetComponentsInChildren<Transform>().First(t => t.gameObject.name == name).gameObject;
    }

    /// <summary>
    /// Two gamepads plugged in and Start pressed: MainScene, with its nine balls.
    /// </summary>
    protected void OpenMainScene()
    {
        InputSystem.AddDevice<Gamepad>();
        InputSystem.AddDevice<Gamepad>();
        Engine.Run(0.02f);
        Menu.StartGame();
        Engine.Run(0.06f);
        players = Object.FindObjectsOfType<PlayerMovement>();
    }

    /// <summary>
    /// Each player throws the ball on its side into its own ready target; the countdown starts in the
    /// next frame.
    /// </summary>
    protected void ReadyBoth()
    {
        GameObject[] balls = Balls();
        for (int i = 0; i < 2; i++)
        {
            Scenes.Grab(players[i], balls[i]);
            Scenes.Throw(players[i], 0.1f);
            Scenes.Trigger("OnTriggerEnter", GameObject.Find("ReadyTarget" + (i + 1)), balls[i]);
        }
    }

    /// <summary>
    /// MainScene in the game state, right after "GO!".
    /// </summary>
    protected void StartGame()
    {
        OpenMainScene();
        ReadyBoth();
        Engine.Run(3.1f);
    }
}
