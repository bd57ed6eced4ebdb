/*
 * Keeps one GameEvents instance across scene loads: any later copy destroys itself in Awake. The
 * first instance caps the frame rate at 60 and starts on the Menu screen, with CurrentScreen
 * holding CurScreen values as ints.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameEvents : MonoBehaviour
{
  AudioSource BackgroundMusic; 
  [HideInInspector]
  public enum CurScreen {Menu, Gameplay, Pause, Gameover, Settings, Shop, Quit}

  public int CurrentScreen;
  private static GameEvents instance;

  public  static GameEvents Instance
  {
    get {  return instance; }
  }

  private void Awake()
  {
      if (instance != null)
      {
          Destroy(gameObject);
          return;
      }
      Application.targetFrameRate = 60;
      DontDestroyOnLoad(gameObject);
      instance = this;
      CurrentScreen = (int)CurScreen.Menu;
  }
}
