/*
 * Shows the splash scene for two seconds, then loads the Game scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class SplashScreen : MonoBehaviour
{
		private void Awake()
		{
				Invoke("LoadMainScene", 2.0f);
		}

		private void LoadMainScene()
		{
				SceneManager.LoadScene("Game");
		}
}
