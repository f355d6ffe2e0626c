/*
 * Keeps two scores on an object that survives scene loads, zeroing both each frame in the menu
 * scene; players are numbered 1 and 2.
 */
using UnityEngine;

public class StoreScript : MonoBehaviour
{
	[SerializeField] int[] playerScores;

	private void Awake()
	{
		DontDestroyOnLoad(gameObject);
	}

	private void Start()
	{
		playerScores = new int[2];
	}

	private void Update()
	{
		if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "MenuScene")
		{
			playerScores[0] = 0;
			playerScores[1] = 0;
		}
	}

	/// <summary>
	/// Gets and sets player scores
	/// </summary>
	public int GetPlayerScore(int player)
	{
		// Any number other than 1 reads player 2's score.
		if (player == 1)
			return playerScores[0];
		else
			return playerScores[1];
	}

	public void SetPlayerScore(int player, int score)
	{
		playerScores[player - 1] = score;
	}
}
