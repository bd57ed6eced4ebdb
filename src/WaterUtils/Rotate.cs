/*
 * Spins an object continuously at the per-axis rate in rotVec.
 */
using UnityEngine;

namespace WaterUtils
{
    public class rotate : MonoBehaviour
    {
        [SerializeField]

        Vector3 rotVec;

        void Start()
        {
        }

        void Update()
        {
            // Scaling by deltaTime makes rotVec a per-second rate, independent of frame rate.
            Vector3 rot = rotVec * Time.deltaTime;
            transform.Rotate(rot.x, rot.y, rot.z); //もしくは前の座標原点に回転用の奴を置いて親を回すでもOK
        }
    }
}
