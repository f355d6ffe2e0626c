/*
 * Drives the main scene: each test opens it or starts a game, feeds players input callbacks and
 * trigger or collision messages, advances time with Engine.Run, and reads back what the scripts
 * show: property blocks, velocities, texts and active hints. Expected velocities are written as so
 * many 0.02 s physics steps. players[0] plays for Team1 and players[1] for Team2, as the grab and
 * score checks expect.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The balls, the boundary, the pickup zone and what the players do.
/// </summary>
public class PlayTests : SceneTest
{
    /// <summary>
    /// Reads the renderer's property block into a fresh block, so the asserts see the colours and
    /// weights a script last set.
    /// </summary>
    private static MaterialPropertyBlock Shown(GameObject ball)
    {
        var block = new MaterialPropertyBlock();
        ball.GetComponent<Renderer>().GetPropertyBlock(block);
        return block;
    }

    [Fact]
    public void BallShowsItsTeamAndLevelThenResetsAndIsFlaggedWhenLeftAlone()
    {
        OpenMainScene();
        GameObject ball = Balls()[0], onSpawnLine = Balls()[4];
        // A free ball is expected in grey 230/255; once players[1] holds it, its base and emissive
        // colours become 255, 60, 40.
        Assert.Equal(new Vector4(230f / 255f, 230f / 255f, 230f / 255f, 1f), Shown(ball).GetVector("_BaseColor"));
        Scenes.Grab(players[1], ball);
        Assert.Equal(new Vector4(1f, 60f / 255f, 40f / 255f, 1f), Shown(ball).GetVector("_BaseColor"));
        Assert.Equal(new Vector4(1f, 60f / 255f, 40f / 255f, 1f), Shown(ball).GetVector("_EmissiveColor"));
        Assert.Equal(1f, Shown(ball).GetFloat("_EmissiveExposureWeight"));

        players[1].OnThrow(Scenes.Input(InputActionPhase.Started));
        // While the throw charges, the emissive weight falls to 0.9 after 1.2 s and to 0 after 2.7
        // s in all.
        Engine.Run(1.2f);
        Assert.Equal(0.9f, Shown(ball).GetFloat("_EmissiveExposureWeight"));
        Engine.Run(1.5f);
        Assert.Equal(0f, Shown(ball).GetFloat("_EmissiveExposureWeight"));
        players[1].OnThrow(Scenes.Input(InputActionPhase.Canceled));
        Scenes.Trigger("OnTriggerExit", Child(players[1], "Pickupzone"), ball);
        // After the release and the exit from the pickup zone, the ball still counts as Team2's at
        // 1.9 s and is free again by 2.1 s, in grey, at full weight and with no flames.
        Engine.Run(1.9f);
        Assert.Equal(ETeam.Team2, ball.GetComponent<BallScript>().GetWhoThrew());
        Engine.Run(0.2f);
        Assert.Equal(ETeam.NoTeam, ball.GetComponent<BallScript>().GetWhoThrew());
        Assert.Equal(new Vector4(230f / 255f, 230f / 255f, 230f / 255f, 1f), Shown(ball).GetVector("_BaseColor"));
        Assert.Equal(1f, Shown(ball).GetFloat("_EmissiveExposureWeight"));
        Assert.False(ball.GetComponent<BallScript>().GetFlames().GetComponent<ParticleSystem>().isPlaying);

        // Only the hit on the floor is expected to play the ball's sound; the hit on a player is
        // not.
        Scenes.Collide(ball, players[0].gameObject);
        Assert.False(ball.GetComponent<AudioSource>().isPlaying);
        Scenes.Collide(ball, GameObject.Find("Floor"));
        Assert.True(ball.GetComponent<AudioSource>().isPlaying);

        // Left alone, the ball still exists after a further 7.5 s and is gone by 8 s, while
        // Balls()[4] stays.
        Engine.Run(7.5f);
        Assert.Contains(ball, Balls());
        Engine.Run(0.5f);
        Assert.DoesNotContain(ball, Balls());
        Assert.Contains(onSpawnLine, Balls());
    }

    [Fact]
    public void BallOutOfBoundsForThreeSecondsIsReplacedAndOneBackInTimeStays()
    {
        OpenMainScene();
        GameObject boundary = GameObject.Find("BallBoundary"), lost = Balls()[0], back = Balls()[1];
        Scenes.Trigger("OnTriggerExit", boundary, lost);
        Scenes.Trigger("OnTriggerExit", boundary, back);
        // The lost ball goes between 2.9 and 3.1 s after it leaves the boundary, and the one that
        // comes back at 2.9 s is kept. The count stays at nine, so a new ball takes the lost one's
        // place.
        Engine.Run(2.9f);
        Scenes.Trigger("OnTriggerEnter", boundary, back);
        Assert.Contains(lost, Balls());
        Engine.Run(0.2f);
        Assert.DoesNotContain(lost, Balls());
        Assert.Contains(back, Balls());
        Assert.Equal(9, Balls().Length);
    }

    [Fact]
    public void PickupZoneLightsItsFirstBallWhileFree()
    {
        OpenMainScene();
        GameObject zone = Child(players[0], "Pickupzone"), ball = Balls()[0];
        Light light = ball.GetComponentInChildren<Light>();
        Scenes.Trigger("OnTriggerEnter", zone, ball);
        // The light comes on for the first ball in the zone and goes off once that ball is
        // grabbed. It stays off after the ball leaves, and the zone then lists no balls.
        Engine.Run(0.02f);
        Assert.True(light.enabled);
        players[0].OnGrab(Scenes.Input(InputActionPhase.Started));
        Engine.Run(0.02f);
        Assert.False(light.enabled);
        Scenes.Trigger("OnTriggerExit", zone, ball);
        Assert.False(light.enabled);
        Assert.Empty(zone.GetComponent<PickupzoneScript>().GetBallsInZone());
    }

    [Fact]
    public void PlayerRunsWalksWhileChargingAndAimsUpToThirtyDegrees()
    {
        OpenMainScene();
        PlayerMovement player = players[0];
        Rigidbody rb = player.GetComponent<Rigidbody>();
        player.OnMove(Scenes.Input(InputActionPhase.Performed, 0f, 1f));
        Engine.Run(0.02f);
        float z = rb.velocity.z;
        Engine.Run(0.1f);
        // Over five 0.02 s steps, moving forward adds 5 × 35 × 0.02 = 3.5 to z velocity; while a
        // throw charges it adds 5 × 18.5 × 0.02 = 1.85.
        Assert.Equal(5 * 35f * 0.02f, rb.velocity.z - z, 3);
        Assert.True(player.GetPlayerAnimator().GetBool("isMoving"));
        Assert.True(Child(player, "Footsteps").GetComponent<AudioSource>().isPlaying);

        Scenes.Grab(player, Balls()[0]);
        player.OnThrow(Scenes.Input(InputActionPhase.Started));
        Engine.Run(0.02f);
        z = rb.velocity.z;
        Engine.Run(0.1f);
        Assert.Equal(5 * 18.5f * 0.02f, rb.velocity.z - z, 3);
        player.OnAim(Scenes.Input(InputActionPhase.Performed, 1f, 0f));
        Engine.Run(0.02f);
        // A full right aim turns the player 30 degrees; a full left aim gives -30, which
        // eulerAngles reports as 330.
        Assert.Equal(30f, player.transform.rotation.eulerAngles.y, 2);
        player.OnAim(Scenes.Input(InputActionPhase.Performed, -1f, 0f));
        Engine.Run(0.02f);
        Assert.Equal(330f, player.transform.rotation.eulerAngles.y, 2);

        player.OnMove(Scenes.Input(InputActionPhase.Performed));
        Engine.Run(0.02f);
        Assert.False(player.GetPlayerAnimator().GetBool("isMoving"));
        Assert.False(Child(player, "Footsteps").GetComponent<AudioSource>().isPlaying);
    }

    [Fact]
    public void GrabTakesAFreeBallForTheTeamAndGrabAgainDropsItUnlessCharging()
    {
        OpenMainScene();
        PlayerMovement player = players[0];
        BallScript ball = Balls()[1].GetComponent<BallScript>();
        Scenes.Grab(player, ball.gameObject);
        Assert.Same(player.gameObject, ball.GetPlayerHolding());
        Assert.Equal(ETeam.Team1, ball.GetWhoThrew());
        Assert.False(ball.GetComponent<Rigidbody>().useGravity);
        // Assert.Equal on Vector3 compares exactly, so the ball must sit at GrabPosition itself,
        // not merely near it.
        Assert.Equal(Child(player, "GrabPosition").transform.position, ball.transform.position);

        player.OnGrab(Scenes.Input(InputActionPhase.Started));
        Engine.Run(0.1f);
        Assert.Null(ball.GetPlayerHolding());
        Assert.True(ball.GetComponent<Rigidbody>().useGravity);

        // Grab picks the ball up again; a grab pressed while a throw is charging must then leave
        // the ball held.
        player.OnGrab(Scenes.Input(InputActionPhase.Started));
        Engine.Run(0.2f);
        player.OnThrow(Scenes.Input(InputActionPhase.Started));
        player.OnGrab(Scenes.Input(InputActionPhase.Started));
        Engine.Run(0.1f);
        Assert.Same(player.gameObject, ball.GetPlayerHolding());
    }

    /// <summary>
    /// Charge time sets the force: 0.5 s gives 100, 1.3 s gives 175 and 2.7 s gives 250, and only
    /// the longest lights the flames. From 1 s on, the hint reads RELEASE and the ball's sound
    /// plays.
    /// </summary>
    [Theory]
    [InlineData(0.5f, 100f, false)]
    [InlineData(1.3f, 175f, false)]
    [InlineData(2.7f, 250f, true)]
    public void ThrowLeavesForwardWithTheForceOfItsChargeLevel(float seconds, float force, bool flames)
    {
        OpenMainScene();
        PlayerMovement player = players[1];
        GameObject ball = Balls()[1];
        LineRenderer aimLine = Child(player, "LaserPointer").GetComponent<LineRenderer>();
        TextMesh hint = Child(player, "ThrowHintText").GetComponent<TextMesh>();
        Scenes.Grab(player, ball);
        player.OnThrow(Scenes.Input(InputActionPhase.Started));
        Engine.Run(seconds);
        Assert.True(aimLine.enabled);
        Assert.Equal(seconds >= 1f ? "RELEASE" : "HOLD", hint.text);
        Assert.Equal(seconds >= 1f, ball.GetComponent<AudioSource>().isPlaying);
        Assert.Equal(flames, ball.GetComponent<BallScript>().GetFlames().GetComponent<ParticleSystem>().isPlaying);

        player.OnThrow(Scenes.Input(InputActionPhase.Canceled));
        Engine.Run(0.02f);
        // One 0.02 s step after the release, z velocity is -force × 0.02, for example -2 for a
        // force of 100, so players[1] throws toward negative z.
        Assert.Equal(-force * 0.02f, ball.GetComponent<Rigidbody>().velocity.z, 4);
        Assert.True(ball.GetComponent<Rigidbody>().useGravity);
        Assert.False(aimLine.enabled);
        Assert.Equal("HOLD", hint.text);
    }

    [Fact]
    public void DodgeDashesWhileMovingInTheGameAndCostsStamina()
    {
        StartGame();
        PlayerMovement player = players[0];
        Rigidbody rb = player.GetComponent<Rigidbody>();
        Image bar = GameObject.Find("StaminaBar1").GetComponent<Image>();
        // A dodge with no move input is expected to do nothing, and the stamina bar stays full.
        player.OnDodge(Scenes.Input(InputActionPhase.Started));
        Engine.Run(0.02f);
        Assert.Equal(1f, bar.fillAmount);

        player.OnMove(Scenes.Input(InputActionPhase.Performed, 1f, 0f));
        Engine.Run(0.02f);
        float x = rb.velocity.x;
        player.OnDodge(Scenes.Input(InputActionPhase.Started));
        Engine.Run(0.02f);
        // Moving right, a dodge adds 800 × 0.02 = 16 to x velocity and leaves the bar near half; a
        // second dodge straight after adds only the 35 × 0.02 = 0.7 of plain movement.
        Assert.Equal(800f * 0.02f, rb.velocity.x - x, 3);
        Assert.InRange(bar.fillAmount, 0.5f, 0.51f);
        x = rb.velocity.x;
        player.OnDodge(Scenes.Input(InputActionPhase.Started));
        Engine.Run(0.02f);
        Assert.Equal(35f * 0.02f, rb.velocity.x - x, 3);

        // After 1 s a dodge leaves the bar between 0.15 and 0.20; a dodge one second later gives
        // no dash, and a second after that the bar is back near half.
        Engine.Run(1f);
        player.OnDodge(Scenes.Input(InputActionPhase.Started));
        Engine.Run(0.02f);
        Assert.InRange(bar.fillAmount, 0.15f, 0.20f);
        Engine.Run(1f);
        x = rb.velocity.x;
        player.OnDodge(Scenes.Input(InputActionPhase.Started));
        Engine.Run(0.02f);
        Assert.Equal(35f * 0.02f, rb.velocity.x - x, 3);
        Engine.Run(1f);
        Assert.InRange(bar.fillAmount, 0.48f, 0.55f);
    }

    [Fact]
    public void HitByTheOtherTeamsBallScoresOnceForThatTeam()
    {
        OpenMainScene();
        GameObject[] balls = Balls();
        Text score1 = GameObject.Find("Team1Score").GetComponent<Text>(), score2 = GameObject.Find("Team2Score").GetComponent<Text>();
        Scenes.Grab(players[0], balls[2]);
        // Before both players are ready, a hit from the other team's ball leaves the score at 0.
        Scenes.Throw(players[0], 0.1f);
        Scenes.Collide(players[1].gameObject, balls[2]);
        Assert.Equal("0", score1.text);

        ReadyBoth();
        // 3.1 s after ReadyBoth, a hit scores 1 for Team1 and halves the alpha of the hit player's
        // mesh. A second hit 1.8 s later does not score, and by 2 s the alpha is back to 1.
        Engine.Run(3.1f);
        Scenes.Grab(players[0], balls[3]);
        Scenes.Throw(players[0], 0.1f);
        Scenes.Collide(players[1].gameObject, balls[3]);
        Assert.Equal("1", score1.text);
        var block = new MaterialPropertyBlock();
        Child(players[1], "Mesh").GetComponent<Renderer>().GetPropertyBlock(block, 0);
        Assert.Equal(0.5f, block.GetVector("_BaseColor").w);
        Engine.Run(1.8f);
        Scenes.Collide(players[1].gameObject, balls[3]);
        Assert.Equal("1", score1.text);
        Engine.Run(0.2f);
        Child(players[1], "Mesh").GetComponent<Renderer>().GetPropertyBlock(block, 0);
        Assert.Equal(1f, block.GetVector("_BaseColor").w);

        // A hit from the player's own team's ball, or from a ball nobody threw, scores for neither
        // team.
        Scenes.Grab(players[1], balls[4]);
        Scenes.Throw(players[1], 0.1f);
        Scenes.Collide(players[1].gameObject, balls[4]);
        Scenes.Collide(players[1].gameObject, balls[5]);
        Assert.Equal("1", score1.text);
        Assert.Equal("0", score2.text);
    }

    [Fact]
    public void HintsShowWhileTheirActionAppliesAndOnlySoManyTimes()
    {
        OpenMainScene();
        PlayerMovement player = players[0];
        // Skip(1) drops the Transform of TutorialSprites itself, which GetComponentsInChildren
        // lists first; the next five, depth first, are the move, grab, dodge, aim and release
        // hints.
        GameObject[] hints = Child(player, "TutorialSprites").GetComponentsInChildren<Transform>().Skip(1).Take(5).Select(t => t.gameObject).ToArray();
        GameObject move = hints[0], grab = hints[1], dodge = hints[2], aim = hints[3], release = hints[4];
        // The move hint shows five times: each move hides it and 5.1 s of idle brings it back,
        // until after the fifth it stays hidden.
        for (int shown = 1; shown <= 5; shown++)
        {
            Assert.True(move.activeSelf);
            player.OnMove(Scenes.Input(InputActionPhase.Performed, 1f, 0f));
            Engine.Run(0.02f);
            Assert.False(move.activeSelf);
            player.OnMove(Scenes.Input(InputActionPhase.Performed));
            Engine.Run(5.1f);
        }
        Assert.False(move.activeSelf);

        // A ball in the pickup zone shows the grab hint. Grabbing swaps it for the release hint,
        // starting a throw shows the aim hint, and releasing hides both.
        Scenes.Trigger("OnTriggerEnter", Child(player, "Pickupzone"), Balls()[0]);
        Engine.Run(0.02f);
        Assert.True(grab.activeSelf);
        player.OnGrab(Scenes.Input(InputActionPhase.Started));
        Engine.Run(0.2f);
        Assert.False(grab.activeSelf);
        Assert.True(release.activeSelf);
        player.OnThrow(Scenes.Input(InputActionPhase.Started));
        Engine.Run(0.02f);
        Assert.True(aim.activeSelf);
        player.OnThrow(Scenes.Input(InputActionPhase.Canceled));
        Engine.Run(0.02f);
        Assert.False(aim.activeSelf);
        Assert.False(release.activeSelf);

        Assert.False(dodge.activeSelf);
        ReadyBoth();
        Engine.Run(3.1f);
        // The dodge hint appears only once the game has started, and OnDodge while moving hides it
        // at once, with no frame run in between.
        Assert.True(dodge.activeSelf);
        player.OnMove(Scenes.Input(InputActionPhase.Performed, 1f, 0f));
        player.OnDodge(Scenes.Input(InputActionPhase.Started));
        Assert.False(dodge.activeSelf);
    }

    [Fact]
    public void CameraFollowsInZAndInXOnlyBeyondTwoUnits()
    {
        OpenMainScene();
        Transform camera = GameObject.Find("Camera1").transform;
        // The camera stays 4 up and 5 behind the player in z, and in x it trails to within 2
        // units: player x 1.5 leaves it at 0, x 3 moves it to 1, then x -2 moves it back to 0.
        players[0].transform.position = new Vector3(1.5f, 0f, -6f);
        Engine.Run(0.04f);
        Assert.Equal(new Vector3(0f, 4f, -11f), camera.position);
        players[0].transform.position = new Vector3(3f, 0f, -7f);
        Engine.Run(0.04f);
        Assert.Equal(new Vector3(1f, 4f, -12f), camera.position);
        players[0].transform.position = new Vector3(-2f, 0f, -7f);
        Engine.Run(0.04f);
        Assert.Equal(new Vector3(0f, 4f, -12f), camera.position);
    }
}
