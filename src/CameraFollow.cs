/*
 * Moves the camera in x and y toward the target each physics step while keeping its own depth. It
 * eases back to the origin when the target is at or below 3 in y or absent.
 */
using UnityEngine;

public class CameraFollow : MonoBehaviour {

    /// <summary>
    /// Camera will follow this object
    /// </summary>
    public GameObject FollowTargetOBJ;
    /// <summary>
    /// Speed at which the camera follows
    /// </summary>
    public float FollowSpeed;
	
    /// <summary>
    /// Camera movement
    /// </summary>
	void FixedUpdate () {

        if (FollowTargetOBJ != null)
        {
            if (FollowTargetOBJ.transform.position.y > 3f)
            {
                Vector3 current = transform.position;
                // With FollowSpeed 5 and a 0.02 s step, t is 0.1, so the camera covers a tenth of
                // the remaining gap each step.
                Vector3 next = Vector3.Lerp(current, FollowTargetOBJ.transform.position, FollowSpeed * Time.deltaTime);
                transform.position = new Vector3(next.x, next.y, current.z);
            }
            else
            {
                Vector3 current = transform.position;
                Vector3 next = Vector3.Lerp(current, new Vector3(0, 0, -1), FollowSpeed * Time.deltaTime);
                transform.position = new Vector3(next.x, next.y, current.z);
            }
        }
        else
        {
            Vector3 current = transform.position;
            Vector3 next = Vector3.Lerp(current, new Vector3(0, 0, -1), FollowSpeed * Time.deltaTime);
            transform.position = new Vector3(next.x, next.y, current.z);
        }
	}
}
