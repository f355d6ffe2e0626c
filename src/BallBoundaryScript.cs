/*
 * Marks balls as inside or outside a trigger volume; when a "Ball"-tagged object leaves,
 * BallScript starts a three-second countdown that destroys it unless it re-enters first.
 */
using UnityEngine;

public class BallBoundaryScript : MonoBehaviour
{
    private void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.tag == "Ball")
        {
            Debug.Log(other.gameObject + " entered!");
            other.gameObject.GetComponent<BallScript>().BallInside(true);
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (other.gameObject.tag == "Ball")
        {
            Debug.Log(other.gameObject + " exited!");
            other.gameObject.GetComponent<BallScript>().BallInside(false);
        }
    }
}
