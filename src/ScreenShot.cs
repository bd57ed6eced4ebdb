using UnityEngine;

public class ScreenShot : MonoBehaviour
{
		// Update is called once per frame
		void Update ()
		{
				if (Input.GetKeyDown (KeyCode.P)) {
						Application.CaptureScreenshot ("F:\\New Folder\\" + Random.Range (10000, 20000).ToString () + ".png", 3);
				}
		}
}
