/*
 * Bobs an object up and down around where it started.
 */
using UnityEngine;

namespace WaterUtils
{
    public class ObjUpDown : MonoBehaviour
    {
        Vector3 defPos;
		float timer = 0f;

        void Start()
        {
			defPos = transform.position;
			// A random phase of up to 10 seconds keeps bobbing objects out of step.
			timer = Random.value * 10f;
        }

        void Update()
        {
			timer += Time.deltaTime;
			transform.position = defPos + Vector3.up * Mathf.Sin(timer*1f) * 1;
        }
    }
}
