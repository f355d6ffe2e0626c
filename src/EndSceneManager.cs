/*
 * Shows the match result. It reads both players' scores from the StoreGameObject, gives the winner
 * the winner animator and moves them, gives the other player the loser animator, and sets the
 * banner text. After ten seconds it destroys the music player and store objects and loads
 * MenuScene.
 */
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;

public class EndSceneManager : MonoBehaviour
{
    [SerializeField] private GameObject[] players;
    private GameObject musicPlayer;
    private GameObject store;
    [SerializeField] private TMP_Text winnerText;

    [SerializeField] private RuntimeAnimatorController winnerAnim;
    [SerializeField] private RuntimeAnimatorController loserAnim;

    private float sceneTime = 10f;


    // Start is called before the first frame update
    void Start()
    {
        musicPlayer = GameObject.Find("MusicPlayer");
        store = GameObject.Find("StoreGameObject");
        // Turns the ten-second duration into an absolute deadline measured from scene start.
        sceneTime = Time.time + sceneTime;

        if(store.GetComponent<StoreScript>().GetPlayerScore(1) > store.GetComponent<StoreScript>().GetPlayerScore(2))
        {
            players[0].GetComponent<PlayerMovement>().GetPlayerAnimator().runtimeAnimatorController = winnerAnim;
            // The winner is shifted 1 unit toward negative x; player 1 also moves 0.6 units toward
            // negative z, while player 2 below moves toward positive z.
            players[0].transform.position = new Vector3(players[0].transform.position.x - 1f, players[0].transform.position.y, players[0].transform.position.z - 0.6f);

            players[1].GetComponent<PlayerMovement>().GetPlayerAnimator().runtimeAnimatorController = loserAnim;
            winnerText.text = "Player 1 Wins!";
        }
        else if(store.GetComponent<StoreScript>().GetPlayerScore(2) > store.GetComponent<StoreScript>().GetPlayerScore(1))
        {
            players[1].GetComponent<PlayerMovement>().GetPlayerAnimator().runtimeAnimatorController = winnerAnim;
            players[1].transform.position = new Vector3(players[1].transform.position.x - 1f, players[1].transform.position.y, players[1].transform.position.z + 0.6f);

            players[0].GetComponent<PlayerMovement>().GetPlayerAnimator().runtimeAnimatorController = loserAnim;
            winnerText.text = "Player 2 Wins!";
        }
        else

        {
            // Equal scores give both players the loser animator and leave their positions
            // unchanged.
            players[0].GetComponent<PlayerMovement>().GetPlayerAnimator().runtimeAnimatorController = loserAnim;
            players[1].GetComponent<PlayerMovement>().GetPlayerAnimator().runtimeAnimatorController = loserAnim;
            winnerText.text = "It's a Tie!";
        }
    }

    // Update is called once per frame
    void Update()
    {
        if(Time.time >= sceneTime)
        {
            // The music player marks itself DontDestroyOnLoad, so without this it would carry over
            // into MenuScene; the store object is destroyed as well before the load.
            Destroy(musicPlayer);
            Destroy(store);
            SceneManager.LoadScene("MenuScene");
        }
    }
}
