/*
 * Follows the player. Update computes a target position and FixedUpdate moves the camera's
 * Rigidbody there. The target keeps the camera's height and sits a set distance behind the player
 * along the camera's forward z.
 */
using UnityEngine;

public class CameraScript : MonoBehaviour
{
    [SerializeField] private float playerOffset = 5f;
    [SerializeField] private float sideOffset = 2f;
    [SerializeField] private bool sideOffsetOn = true;

    [SerializeField] private Transform player;
    [SerializeField] private Rigidbody rb;
    Vector3 cameraPosition;

    private void Start()
    {
        cameraPosition = transform.position;
    }

    private void Update()
    {
        // The camera's x moves only once the player is more than sideOffset away, and then trails
        // the player by sideOffset; with offset 2, camera x 0 and player x 3, the target x becomes
        // 1.
        if(player.position.x - transform.position.x < -sideOffset && sideOffsetOn)
        {
            cameraPosition = new Vector3(player.position.x + sideOffset, transform.position.y, player.position.z - playerOffset * transform.forward.z);
        }
        else if (player.position.x - transform.position.x > sideOffset && sideOffsetOn)
        {
            cameraPosition = new Vector3(player.position.x - sideOffset, transform.position.y, player.position.z - playerOffset * transform.forward.z);
        }
        else
        {
            cameraPosition = new Vector3(transform.position.x, transform.position.y, player.position.z - playerOffset * transform.forward.z);
        }
    }

    private void FixedUpdate()
    {
        rb.MovePosition(cameraPosition);
    }
}
