using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A target that a team's own thrown ball hits to mark that player ready before the game.
/// </summary>
public class ReadyTargetScript : MonoBehaviour
{
	[SerializeField] private GameObject player;
	[SerializeField] private ETeam team;

	/// <summary>
	/// When player inserts ball in trigger, set player ready to true
	/// </summary>
	public void OnTriggerEnter(Collider coll)
	{
		if (coll.gameObject.tag == "Ball")
		{
			// Only a ball last grabbed by this target's team counts.
			if (coll.gameObject.GetComponent<BallScript>().GetWhoThrew() == team)
			{
				player.GetComponent<PlayerMovement>().SetIsReadyForGame();
				StartCoroutine(PlaySFXAndDestroy());
			}
		}
	}

	/// <summary>
	/// Hide manhole cover and play sound
	/// Destroy manhole cover
	/// </summary>
	private IEnumerator PlaySFXAndDestroy()
	{
		// The parts are removed first so the target vanishes and cannot trigger again while the
		// sound plays.
		Destroy(GetComponent<Renderer>());
		Destroy(GetComponent<Collider>());
		Destroy(transform.GetChild(0).gameObject);

		GetComponent<AudioSource>().Play();
		while (GetComponent<AudioSource>().isPlaying)
		{
			yield return null;
		}

		// Destroyed only once the sound has finished, since removing the AudioSource would cut it
		// off.
		Destroy(gameObject);
	}
}
