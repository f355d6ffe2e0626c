/*
 * Drives the game through its scenes with fixed engine time steps and checks scene names, UI text,
 * positions, scores and audio after each step. Each test starts in MenuScene through the SceneTest
 * constructor. Most tests first call OpenMainScene to plug in two gamepads and press Start. The
 * helpers Grab, Throw, Trigger and Collide then play out throws and hits. Time is advanced in
 * chosen amounts so each assert falls just before or just after a timed change.
 */
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The menu, the music, the score store, the ball spawning, the ready check, the round and the end
/// screen.
/// </summary>
public class RoundTests : SceneTest
{
    [Fact]
    public void StartLoadsMainSceneOnlyWhileTwoGamepadsArePluggedIn()
    {
        // With one gamepad plugged in, Start must leave the game in MenuScene.
        Gamepad first = InputSystem.AddDevice<Gamepad>();
        Engine.Run(0.02f);
        Menu.StartGame();
        Engine.Run(0.02f);
        Assert.Equal("MenuScene", ActiveScene);

        InputSystem.AddDevice<Gamepad>();
        Engine.Run(0.02f);
        // Adding a second pad and then removing the first leaves one pad again, so this Start must
        // also be refused.
        InputSystem.RemoveDevice(first);
        Engine.Run(0.02f);
        Menu.StartGame();
        Engine.Run(0.02f);
        Assert.Equal("MenuScene", ActiveScene);

        // Only now are two gamepads plugged in at once.
        InputSystem.AddDevice<Gamepad>();
        Engine.Run(0.02f);
        Menu.StartGame();
        Engine.Run(0.02f);
        Assert.Equal("MainScene", ActiveScene);
    }

    [Fact]
    public void QuitEndsTheGame()
    {
        Menu.QuitGame();
        Assert.False(Engine.running);
    }

    [Fact]
    public void MusicKeepsPlayingAcrossScenesAndFadesInEndScene()
    {
        // The player is found while MenuScene is active; Assert.Same then shows that the same
        // AudioSource object survives the load into MainScene.
        AudioSource music = GameObject.Find("MusicPlayer").GetComponent<AudioSource>();
        OpenMainScene();
        Assert.Same(music, GameObject.Find("MusicPlayer").GetComponent<AudioSource>());
        Assert.True(music.isPlaying);
        Assert.Equal(0.6f, music.volume);

        SceneManager.LoadScene("EndScene");
        Engine.Run(0.02f);
        float volume = music.volume;
        Engine.Run(0.2f);
        // Worked numbers: over 0.2 s in EndScene the volume drops by 0.01, which is 0.05 per
        // second, compared to four decimal places.
        Assert.Equal(volume - 0.01f, music.volume, 4);
    }

    [Fact]
    public void StoreIsClearedInTheMenuAndCarriesTheScoresToEndScene()
    {
        StoreScript store = GameObject.Find("StoreGameObject").GetComponent<StoreScript>();
        store.SetPlayerScore(1, 3);
        Engine.Run(0.02f);
        // A score set while the menu is active reads 0 one frame later, so the store is cleared
        // there.
        Assert.Equal(0, store.GetPlayerScore(1));

        OpenMainScene();
        store.SetPlayerScore(1, 2);
        store.SetPlayerScore(2, 5);
        SceneManager.LoadScene("EndScene");
        Engine.Run(0.04f);
        Assert.Same(store, GameObject.Find("StoreGameObject").GetComponent<StoreScript>());
        Assert.Equal(2, store.GetPlayerScore(1));
        Assert.Equal(5, store.GetPlayerScore(2));
    }

    [Fact]
    public void NineBallsSpawnAndAFlaggedBallIsReplaced()
    {
        OpenMainScene();
        Vector3[] spawned = Balls().Select(b => b.transform.position).ToArray();
        // The first two balls sit at x 0 on z -2 and z 2; the other seven lie along z 0 at x -3
        // through 3, in the order FindObjectsOfType returns them.
        Assert.Equal(new[] { -2f, 2f, 0f, 0f, 0f, 0f, 0f, 0f, 0f }, spawned.Select(p => p.z));
        Assert.Equal(new[] { 0f, 0f, -3f, -2f, -1f, 0f, 1f, 2f, 3f }, spawned.Select(p => p.x));

        // Index 4 is the ball at x -1 on z 0.
        GameObject flagged = Balls()[4];
        flagged.GetComponent<BallScript>().SetDestroyMe(true);
        Engine.Run(0.04f);
        Assert.Equal(9, Balls().Length);
        Assert.DoesNotContain(flagged, Balls());
        // The replacement is the last ball returned, placed on z 0 within x -4 to 4.
        Vector3 replacement = Balls().Last().transform.position;
        Assert.InRange(replacement.x, -4f, 4f);
        Assert.Equal(0f, replacement.z);
    }

    [Fact]
    public void OnlyABallOfTheTargetsTeamReadiesItsPlayer()
    {
        OpenMainScene();
        GameObject target = GameObject.Find("ReadyTarget1");
        GameObject[] balls = Balls();
        // Player 2 throws its ball into target 1; even after 1.1 s player 1 is not ready and the
        // target remains.
        Scenes.Grab(players[1], balls[1]);
        Scenes.Throw(players[1], 0.1f);
        Scenes.Trigger("OnTriggerEnter", target, balls[1]);
        Engine.Run(1.1f);
        Assert.False(players[0].GetIsReadyForGame());
        Assert.NotNull(GameObject.Find("ReadyTarget1"));

        // Player 1 is first moved off its spot, so the next assert shows that readying snaps it to
        // (0, 0, -8).
        players[0].transform.position = new Vector3(2f, 0f, -6f);
        Scenes.Grab(players[0], balls[0]);
        Scenes.Throw(players[0], 0.1f);
        Scenes.Trigger("OnTriggerEnter", target, balls[0]);
        Engine.Run(0.02f);
        Assert.True(players[0].GetIsReadyForGame());
        Assert.Equal(new Vector3(0f, 0f, -8f), players[0].transform.position);
        Assert.Equal("Ready!", GameObject.Find("Player1Countdown").GetComponent<TMP_Text>().text);
        Vector3 velocity = players[0].GetComponent<Rigidbody>().velocity;
        // Move input while ready leaves the velocity unchanged.
        players[0].OnMove(Scenes.Input(InputActionPhase.Performed, 1f, 0f));
        Engine.Run(0.1f);
        Assert.Equal(velocity, players[0].GetComponent<Rigidbody>().velocity);
        // The target still exists just after the hit and is gone one second later.
        Assert.NotNull(GameObject.Find("ReadyTarget1"));
        Engine.Run(1f);
        Assert.Null(GameObject.Find("ReadyTarget1"));
    }

    [Fact]
    public void RoundCountsDownPlaysSixtySecondsAndEndsInEndScene()
    {
        OpenMainScene();
        GameObject[] balls = Balls();
        ReadyBoth();
        TMP_Text countdown = GameObject.Find("Player2Countdown").GetComponent<TMP_Text>();
        Text timer = GameObject.Find("Timer").GetComponent<Text>();
        // Worked timing: "3" shows at 0.5 s, "2" at 1.5 s, "1" at 2.5 s, and "GO!" at 3.5 s, when
        // the timer already reads 59.
        Engine.Run(0.5f);
        Assert.Equal("3", countdown.text);
        Engine.Run(1f);
        Assert.Equal("2", countdown.text);
        Engine.Run(1f);
        Assert.Equal("1", countdown.text);
        Engine.Run(1f);
        Assert.Equal("GO!", countdown.text);
        Assert.Equal("59", timer.text);

        Scenes.Grab(players[0], balls[2]);
        Scenes.Throw(players[0], 0.1f);
        // The ball thrown by player 1 hits player 2, and the assert below checks it as one point
        // for player 1.
        Scenes.Collide(players[1].gameObject, balls[2]);
        // The move input is still held when time runs out, yet isMoving reads false at 0.
        players[1].OnMove(Scenes.Input(InputActionPhase.Performed, 1f, 0f));
        Engine.Run(30f);
        Assert.Equal("29", timer.text);
        // After 30 s the timer reads 29, and after 29.4 s more it reads 0.
        Engine.Run(29.4f);
        Assert.Equal("0", timer.text);
        Assert.False(players[1].GetPlayerAnimator().GetBool("isMoving"));
        StoreScript store = GameObject.Find("StoreGameObject").GetComponent<StoreScript>();
        Assert.Equal(1, store.GetPlayerScore(1));
        Assert.Equal(0, store.GetPlayerScore(2));

        // The scene is still MainScene 4.5 s after the timer reaches 0, and EndScene by 4.9 s.
        Engine.Run(4.5f);
        Assert.Equal("MainScene", ActiveScene);
        Engine.Run(0.4f);
        Assert.Equal("EndScene", ActiveScene);
        Assert.Equal("Player 1 Wins!", GameObject.Find("WinnerText").GetComponent<TMP_Text>().text);
    }

    [Theory]
    [InlineData(1, 0, "Player 1 Wins!", "Winner", "Loser")]
    [InlineData(0, 1, "Player 2 Wins!", "Loser", "Winner")]
    [InlineData(2, 2, "It's a Tie!", "Loser", "Loser")]
    public void EndSceneNamesTheWinnerThenGoesBackToTheMenu(int score1, int score2, string text, string animation1, string animation2)
    {
        OpenMainScene();
        GameObject store = GameObject.Find("StoreGameObject"), music = GameObject.Find("MusicPlayer");
        store.GetComponent<StoreScript>().SetPlayerScore(1, score1);
        store.GetComponent<StoreScript>().SetPlayerScore(2, score2);
        SceneManager.LoadScene("EndScene");
        Engine.Run(0.04f);
        // EndScene has its own players, so they are looked up again.
        players = Object.FindObjectsOfType<PlayerMovement>();
        Assert.Equal(text, GameObject.Find("WinnerText").GetComponent<TMP_Text>().text);
        Assert.Equal(animation1, players[0].GetPlayerAnimator().runtimeAnimatorController.name);
        Assert.Equal(animation2, players[1].GetPlayerAnimator().runtimeAnimatorController.name);
        // Only a player with the higher score moves. Otherwise the players stand at x -1.5 and
        // 1.5.
        Assert.Equal(score1 > score2 ? new Vector3(-2.5f, 0f, -0.6f) : new Vector3(-1.5f, 0f, 0f), players[0].transform.position);
        Assert.Equal(score2 > score1 ? new Vector3(0.5f, 0f, 0.6f) : new Vector3(1.5f, 0f, 0f), players[1].transform.position);

        // EndScene lasts more than 9.9 s and has returned to the menu by 10.1 s.
        Engine.Run(9.9f);
        Assert.Equal("EndScene", ActiveScene);
        Engine.Run(0.2f);
        Assert.Equal("MenuScene", ActiveScene);
        // Back in the menu, the store and the music player are new objects, not the ones carried
        // through the round.
        Assert.NotSame(store, GameObject.Find("StoreGameObject"));
        Assert.NotSame(music, GameObject.Find("MusicPlayer"));
    }
}
