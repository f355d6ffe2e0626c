/*
 * Runs a match as a state machine. It spawns the starting balls, waits until both players report
 * ready, counts down three seconds and times the match. When time runs out it stores the final
 * scores and loads EndScene five seconds later. Each state change is broadcast through the static
 * stateChanged event. Scores rise when PlayerMovement raises playerGotHit, which this object
 * listens to only while enabled.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using TMPro;

public class GameManagerScript : MonoBehaviour
{
    [SerializeField] private BallManagerScript ballManagerScript;
    private GameObject store;

    /* Sounds */
    private AudioSource audioSource;
    [SerializeField] private AudioClip audioCountDown;
    [SerializeField] private AudioClip audioGameEnd;

    /* Teams */
    private int team1Score = 0;
    private int team2Score = 0;
    [SerializeField] private Text t1Text;
    [SerializeField] private Text t2Text;
    [SerializeField] private Animator scoresAnim;
    [SerializeField] private Animator staminaAnim;

    /* GameTime */
    [SerializeField] private float gameTime = 60f;
    [SerializeField] private Text timerText;
    private float gameEndTime = 0f;
    private float gameCountdown = 3f;
    private float gameCountdownStart = 0f;
    [SerializeField] private Animator countdownAnim;
    [SerializeField] private TMP_Text player1CountdownText;
    [SerializeField] private TMP_Text player2CountdownText;

    [SerializeField] private GameObject[] players;

    /* STATE MACHINE */
    private EStates state;
    /// <summary>
    /// Static, so listeners can subscribe without a reference to this manager; each transition
    /// invokes it with the new state.
    /// </summary>
    public static event delegateStateChanged stateChanged;
    public delegate void delegateStateChanged(EStates s);

    private void OnEnable()
    {
        PlayerMovement.playerGotHit += ChangeTeamScore;
    }

    private void OnDisable()
    {
        PlayerMovement.playerGotHit -= ChangeTeamScore;
    }

    private void Awake()
    {
        store = GameObject.Find("StoreGameObject");
    }

    // Start is called before the first frame update
    void Start()
    {
        audioSource = GetComponent<AudioSource>();
        // Nine balls start the match: one shifted toward each team in z, then seven in a row at x
        // offsets -3 through 3 from the spawn point.
        ballManagerScript.SpawnNewBall(ETeam.Team1);
        ballManagerScript.SpawnNewBall(ETeam.Team2);

        for (int i = 0; i < 7; i++)
            ballManagerScript.SpawnNewBall(i-3);

        // Broadcasts the starting state, which is the default EStates value because the field is
        // not assigned before this.
        stateChanged(state);
    }

    // Update is called once per frame
    void Update()
    {
        switch(state)
        {
            case EStates.PreGameState:
                {
                    if (players[0].GetComponent<PlayerMovement>().GetIsReadyForGame())
                    {
                        player1CountdownText.text = "Ready!";
                    }

                    if (players[1].GetComponent<PlayerMovement>().GetIsReadyForGame())
                    {
                        player2CountdownText.text = "Ready!";
                    }

                    // Each player's readiness shows as soon as it is set, but the countdown starts
                    // only when both are ready in the same frame.
                    if (players[0].GetComponent<PlayerMovement>().GetIsReadyForGame() &&
                        players[1].GetComponent<PlayerMovement>().GetIsReadyForGame())
                    {
                        state = EStates.GameCountdownState;
                        stateChanged(state);
                        gameCountdownStart = Time.time;
                        audioSource.PlayOneShot(audioCountDown);
                        player1CountdownText.text = "3";
                        player2CountdownText.text = "3";
                        countdownAnim.SetTrigger("StartCountdown");
                    }
                    break;
                }
            default:
                break;
        }

        // The state checks run one after another, so a transition made above is handled by the
        // following block in the same frame.
        if (state == EStates.GameCountdownState)
        {
            // Example: with the countdown started at t = 10, the text reads 3 until t = 11, 2
            // until 12 and 1 until 13. From 13 on it reads GO! and the match timer starts.
            if (Time.time >= (gameCountdownStart + 1f) && Time.time < (gameCountdownStart + 2f))
            {
                player1CountdownText.text = "2";
                player2CountdownText.text = "2";
            }
            else if (Time.time >= (gameCountdownStart + 2f) && Time.time < (gameCountdownStart + gameCountdown))
            {
                player1CountdownText.text = "1";
                player2CountdownText.text = "1";
            }
            else if (Time.time >= (gameCountdownStart + gameCountdown))
            {
                player1CountdownText.text = "GO!";
                player2CountdownText.text = "GO!";
                state = EStates.GameState;
                stateChanged(state);
                gameEndTime = Time.time + gameTime;
                scoresAnim.SetTrigger("ShowScores");
                staminaAnim.SetTrigger("ShowStamina");
            }
        }

        if(state == EStates.GameState)
        {
            // Shows whole remaining seconds, truncated toward zero, so 42.7 seconds left displays
            // as 42.
            timerText.text = ((int)(gameEndTime - Time.time)).ToString();
            if(Time.time >= gameEndTime)
            {
                timerText.text = "0";
                state = EStates.EndState;
                stateChanged(state);
                audioSource.PlayOneShot(audioGameEnd);
                // gameEndTime is reused as the deadline for leaving EndState, five seconds after
                // the match ends.
                gameEndTime = Time.time + 5f;
                store.GetComponent<StoreScript>().SetPlayerScore(1, team1Score);
                store.GetComponent<StoreScript>().SetPlayerScore(2, team2Score);
            }
        }

        if(state == EStates.EndState)
        {
            if(Time.time >= gameEndTime)
            {
                SceneManager.LoadScene("EndScene");
            }
        }

    }

    private void ChangeTeamScore(ETeam team)
    {
        // The team reported as hit is the one that loses the point, so a hit on Team1 scores for
        // Team2 and the reverse; NoTeam scores nothing.
        if (team == ETeam.Team1)
        {
            team2Score++;
            t2Text.text = team2Score.ToString();
        }
        else if (team == ETeam.Team2)
        {
            team1Score++;
            t1Text.text = team1Score.ToString();
        }
    }

    private void PauseGame()
    {
        // With timeScale at zero Time.time stops advancing, so every deadline in this manager is
        // frozen too.
        Time.timeScale = 0;
    }

    private void ResumeGame()
    {
        Time.timeScale = 1;
    }
}
