/*
 * Feeds the object's world height to the second material on its own renderer as "_SurfaceHeight".
 */
using UnityEngine;
namespace WaterUtils
{
    public class WaterLineHeightCtrl : MonoBehaviour
    {
        [SerializeField]
        MeshRenderer targetMr;
        void Start()
        {
        }

        void Update()
        {
            Material[] mats = GetComponent<MeshRenderer>().materials;

            // Renderers with only one material are skipped.
            if (mats.Length > 1)
                mats[1].SetFloat("_SurfaceHeight", this.transform.position.y);
        }
    }
}
