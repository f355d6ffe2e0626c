/*
 * Owns the list of live balls and keeps their number up. Each frame it looks for a ball whose
 * BallScript has raised its destroy flag, removes and destroys it, and spawns a replacement at a
 * random x offset. The three SpawnNewBall overloads all place a new ball at the serialized spawn
 * point and then shift it: in z by team, in x by a given offset, or in x at random.
 */
using System.Collections.Generic;
using UnityEngine;

public class BallManagerScript : MonoBehaviour
{
    [SerializeField] private List<GameObject> balls = new List<GameObject>();
    [SerializeField] private GameObject ballPrefab;
    [SerializeField] private Transform ballSpawnPoint;

    private void Update()
    {
        if (balls.Count > 0)
        {
            foreach (GameObject b in balls)
            {
                if (b.GetComponent<BallScript>().GetDestroyMe())
                {
                    balls.Remove(b);
                    Destroy(b);
                    SpawnNewBall();
                    // Returning right after the removal stops the foreach from advancing over the
                    // changed list, which would throw, so at most one ball is replaced per frame.
                    return;
                }
            }
        }
    }

    public void SpawnNewBall(ETeam t)
    {
        GameObject newBall = Instantiate(ballPrefab, ballSpawnPoint.position, Quaternion.identity);
        balls.Add(newBall);

        // Team1 balls start 2 units toward negative z from the spawn point; any other team starts
        // 2 units toward positive z.
        if(t == ETeam.Team1)
        {
            newBall.transform.position = new Vector3(newBall.transform.position.x, newBall.transform.position.y, newBall.transform.position.z - 2f);
        }
        else
        {
            newBall.transform.position = new Vector3(newBall.transform.position.x, newBall.transform.position.y, newBall.transform.position.z + 2f);
        }
    }

    public void SpawnNewBall(float xOffset)
    {
        GameObject newBall = Instantiate(ballPrefab, ballSpawnPoint.position, Quaternion.identity);
        balls.Add(newBall);
        newBall.transform.position = new Vector3(newBall.transform.position.x + xOffset, newBall.transform.position.y, newBall.transform.position.z);
    }

    public void SpawnNewBall()
    {
        GameObject newBall = Instantiate(ballPrefab, ballSpawnPoint.position, Quaternion.identity);
        balls.Add(newBall);
        float xOffset = Random.Range(-4f, 4f);
        newBall.transform.position = new Vector3(newBall.transform.position.x + xOffset, newBall.transform.position.y, newBall.transform.position.z);
    }
}
