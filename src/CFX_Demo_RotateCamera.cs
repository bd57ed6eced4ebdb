/*
 * Orbits this object around a chosen point about the world up axis while the shared flag allows.
 */
using UnityEngine;

public class CFX_Demo_RotateCamera : MonoBehaviour
{
    public Transform rotationCenter;
    
    public float speed = 30.0f;
    
    /// <summary>
    /// Static, so one switch pauses every instance.
    /// </summary>
    public static bool rotating = true;

    void Update()
    {
        if (rotating) {
            transform.RotateAround(rotationCenter.position, Vector3.up, speed * Time.deltaTime);        
        }   
    }
    
}
