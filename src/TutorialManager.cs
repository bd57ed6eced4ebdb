/*
 * Shows a three-screen tutorial on first launch only. A PlayerPrefs key "firstTime" records
 * whether it has been seen, where 0 means unseen. The button handlers step between Screen[0],
 * Screen[1] and Screen[2], which share the parent that the last step hides.
 */
using UnityEngine;
using UnityEngine.UI;

public class TutorialManager : MonoBehaviour
{
	private int firstTime;

	public GameObject[] Screen;

	void Start()
	{
		if (PlayerPrefs.HasKey("firstTime"))
		{
			this.firstTime = PlayerPrefs.GetInt("firstTime");
		}
		else
		{
			this.firstTime = 0;
			PlayerPrefs.SetInt("firstTime", this.firstTime);
		}
		// A missing key is stored as 0, so a fresh install shows the tutorial.
		if (this.firstTime == 0)
		{
			this.Screen[0].transform.parent.gameObject.SetActive(true);
			this.Screen[0].SetActive(true);
		}
	}

	public void OnClickNextScreen1()
	{
		this.Screen[0].SetActive(false);
		this.Screen[1].SetActive(true);
	}

	public void OnClickNextScreen2()
	{
		this.Screen[1].SetActive(false);
		this.Screen[2].SetActive(true);
	}

	public void OnClickBackScreen2()
	{
		this.Screen[0].SetActive(true);
		this.Screen[1].SetActive(false);
	}

	public void OnClickNextScreen3()
	{
		this.Screen[2].SetActive(false);
		this.firstTime = 1;
		this.Screen[0].transform.parent.gameObject.SetActive(false);
		PlayerPrefs.SetInt("firstTime", this.firstTime);
	}

	public void OnClickBackScreen3()
	{
		this.Screen[1].SetActive(true);
		this.Screen[2].SetActive(false);
	}
}
