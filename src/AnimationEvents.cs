/*
 * Resets the animator's death value and reloads the first scene one second after PrepRestart is
 * called.
 */
using UnityEngine.SceneManagement;

using UnityEngine;

public class AnimationEvents : MonoBehaviour
{
   
    public void resetDeathFlag()
    {
        GetComponent<Animator>().SetFloat("death", 0 );
    }

    public void PrepRestart()
    {
        Invoke("Restart", 1f );
    }

    void Restart()
    {
            SceneManager.LoadScene(0);
    }
}
