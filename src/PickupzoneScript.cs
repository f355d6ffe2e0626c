/*
 * Tracks balls inside a trigger zone and tells each BallScript when a zone is near, which keeps
 * idle balls from being removed. It also lights the first listed ball only while no player holds
 * it.
 */
using System.Collections.Generic;
using UnityEngine;

public class PickupzoneScript : MonoBehaviour
{
    private List<GameObject> ballsInZone = new List<GameObject>();

    // Update is called once per frame
    void Update()
    {
        if(ballsInZone.Count > 0)
        {
            GameObject ball = ballsInZone[0];
            // Only the first ball in the list is lit or dimmed; other balls in the zone keep
            // whatever light state they already had.
            Light ballLight = ball.GetComponentsInChildren<Light>()[0];
            if(ball.GetComponent<BallScript>().GetPlayerHolding() == null)
            {
                ballLight.enabled = true;
            }
            else
            {
                ballLight.enabled = false;
            }
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.tag == "Ball")
        {
            ballsInZone.Add(other.gameObject);
            other.gameObject.GetComponent<BallScript>().SetPlayerClose(true);
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (other.gameObject.tag == "Ball")
        {
            ballsInZone.Remove(other.gameObject);
            other.gameObject.GetComponentsInChildren<Light>()[0].enabled = false;
            other.gameObject.GetComponent<BallScript>().SetPlayerClose(false);
        }
    }

    public List<GameObject> GetBallsInZone()
    {
        // Returns the live list itself, so callers see later enters and exits.
        return ballsInZone;
    }
}
