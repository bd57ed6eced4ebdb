/*
 * Counts frames over each second of unscaled time and shows the total. Restart reloads the active
 * scene and sets the time scale back to 1.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class FPSscript : MonoBehaviour
{
	public Text fpsText;
	private float fpsUpdateTime;
	private int frames;

	void Update()
	{
		fpsUpdateTime = Mathf.Max(0, fpsUpdateTime - Time.unscaledDeltaTime);
		if (fpsUpdateTime == 0)
		{
			fpsText.text = "FPS: " + frames;
			fpsUpdateTime = 1;
			frames = 0;
		} else
		{
				frames++;
		}
	}

	public void Restart() {
		SceneManager.LoadScene(SceneManager.GetActiveScene().name);
		Time.timeScale = 1f;
	}

}
