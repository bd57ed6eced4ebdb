/*
 * Moves the camera to a random point within shakeAmount of the position captured on enable, every
 * frame while shakeDuration is above zero. Once the duration runs out, it snaps back to that
 * position. A shake starts when shakeDuration is set above zero, which is reachable through the
 * static Instance.
 */
using UnityEngine;

public class CameraShake : MonoBehaviour
{
	// Transform of the camera to shake. Grabs the gameObject's transform
	// if null.
	public Transform camTransform;

	// How long the object should shake for.
	public float shakeDuration;

    public float shakeAmount = 0.7f;
    public float decreaseFactor = 1.0f;

    Vector3 originalPos;

    private static CameraShake instance;

    public  static CameraShake Instance
    {
        get {  return instance; }
    }


    void Awake()
    {
        instance = this;
        if (camTransform == null)
        {
            camTransform = gameObject.GetComponent(typeof(Transform)) as Transform;
        }
    }

    void OnEnable()
    {
        originalPos = camTransform.localPosition;
    }

    

    void Update()
    {

        if (shakeDuration > 0)
        {
            camTransform.localPosition = originalPos + Random.insideUnitSphere * shakeAmount;

            // The countdown uses scaled frame time. For example, with shakeDuration 0.5 and
            // decreaseFactor 2 the shake lasts about 0.25 seconds.
            shakeDuration -= Time.deltaTime * decreaseFactor;
        }
        else
        {
            shakeDuration = 0f;
            camTransform.localPosition = originalPos;
        }
    }
}
