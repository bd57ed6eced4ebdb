/*
 * Runs a rolling queue of three flip objectives, shown as the current one plus two upcoming ones
 * in dimmer text, beside a row of cross marks that count misses. Init fills the queue and fades
 * the panel in, ReEvaluateObjectives shifts the queue by one after a success, and CrossTheMark
 * lights the next cross and ends the game through GameplayManager when the last one lights.
 * HideVisuals fades everything out and schedules DisableGameobject coroutines to switch objects
 * off after the 0.3 s tween. ResumeVisuals cancels those coroutines and fades back in, re-showing
 * only crosses already earned. Objective codes are signed flip counts: positive for front flips,
 * negative for back flips.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class ObjectivesManager : MonoBehaviour
{
		public Text ObjectiveTitle;
		public Text CurrentObjective;
		public Text NextObjective;
		public Text NextNextObjective;

		/// <summary>
		/// CrossHolder images are the slots faded in with the panel; a Cross image being active is
		/// what records a miss, and both CrossTheMark and ResumeVisuals read that state.
		/// </summary>
		public Image[] CrossHolder;
		public Image[] Cross;

		/// <summary>
		/// Sized to three in Awake: index 0 is the current objective, 1 and 2 the upcoming ones,
		/// and LoadObjectives maps them onto the three Text fields in that order.
		/// </summary>
		public int[] Objectives;

		/// <summary>
		/// Scratch colour shared by every fade; each step first copies a component's colour into it
		/// and then changes only the alpha.
		/// </summary>
		Color theColor;

		public static ObjectivesManager Instance{ get { return instance;} }

		static ObjectivesManager instance;

		void Awake()
		{
				instance = this;
				Objectives = new int[3];
		}

		public void Init()
		{
				for (int i = 0;i < Objectives.Length; i++) {
						// The first objective is redrawn until it is -1 or 1 (DecideObjective's
						// branches never yield 0), so a run always opens with a single flip.
						if (i == 0) {
								do {
										Objectives [i] = DecideObjective ();
								} while(Objectives [i] < -1 || Objectives [i] > 1);
						} else {
								Objectives [i] = DecideObjective ();
						}
				}

				// Reseeds Unity's generator from the clock's tick count after the first three
				// draws, so the seed governs the later draws made by ReEvaluateObjectives.
				Random.InitState ((int)System.DateTime.Now.Ticks);

				InitializeVisuals ();
		}

		void InitializeVisuals()
		{
				ObjectiveTitle.gameObject.SetActive (false);
				CurrentObjective.gameObject.SetActive (false);
				NextObjective.gameObject.SetActive (false);
				NextNextObjective.gameObject.SetActive (false);

				// Alpha is zeroed while the objects are inactive and then tweened up after they
				// are enabled, so they fade in from invisible instead of appearing at their old
				// opacity.
				theColor = ObjectiveTitle.color;
				theColor.a = 0;
				ObjectiveTitle.color = theColor;

				theColor = CurrentObjective.color;
				theColor.a = 0;
				CurrentObjective.color = theColor;

				theColor = NextObjective.color;
				theColor.a = 0;
				NextObjective.color = theColor;

				theColor = NextNextObjective.color;
				theColor.a = 0;
				NextNextObjective.color = theColor;

				LoadObjectives ();

				ObjectiveTitle.gameObject.SetActive (true);
				CurrentObjective.gameObject.SetActive (true);
				NextObjective.gameObject.SetActive (true);
				NextNextObjective.gameObject.SetActive (true);

				// Target alphas of 1, 0.67 and 0.34 dim each later entry in the queue.
				theColor = ObjectiveTitle.color;
				theColor.a = 1;
				ObjectiveTitle.DOColor (theColor, 0.3f);

				theColor = CurrentObjective.color;
				theColor.a = 1;
				CurrentObjective.DOColor (theColor, 0.3f);

				theColor = NextObjective.color;
				theColor.a = 0.67f;
				NextObjective.DOColor (theColor, 0.3f);

				theColor = NextNextObjective.color;
				theColor.a = 0.34f;
				NextNextObjective.DOColor (theColor, 0.3f);

				foreach (Image _img in CrossHolder) {
						_img.gameObject.SetActive (false);
						theColor = _img.color;
						theColor.a = 0;
						_img.color = theColor;
						_img.gameObject.SetActive (true);
						theColor.a = 1;
						_img.DOColor (theColor, 0.3f);
				}

				// Turns every miss mark off, so a new run starts with no misses.
				foreach (Image _img in Cross) {
						_img.gameObject.SetActive (false);
				}
		}

		public void ResumeVisuals()
		{
				// Stops every pending DisableGameobject started by HideVisuals; otherwise a
				// coroutine still waiting would switch a text off after it had faded back in.
				StopCoroutine ("DisableGameobject");
				//Hide Visual
				ObjectiveTitle.gameObject.SetActive (false);
				CurrentObjective.gameObject.SetActive (false);
				NextObjective.gameObject.SetActive (false);
				NextNextObjective.gameObject.SetActive (false);

				theColor = ObjectiveTitle.color;
				theColor.a = 0;
				ObjectiveTitle.color = theColor;

				theColor = CurrentObjective.color;
				theColor.a = 0;
				CurrentObjective.color = theColor;

				theColor = NextObjective.color;
				theColor.a = 0;
				NextObjective.color = theColor;

				theColor = NextNextObjective.color;
				theColor.a = 0;
				NextNextObjective.color = theColor;



				//To Visual
				ObjectiveTitle.gameObject.SetActive (true);
				CurrentObjective.gameObject.SetActive (true);
				NextObjective.gameObject.SetActive (true);
				NextNextObjective.gameObject.SetActive (true);

				theColor = ObjectiveTitle.color;
				theColor.a = 1;
				ObjectiveTitle.DOColor (theColor, 0.3f);

				theColor = CurrentObjective.color;
				theColor.a = 1;
				CurrentObjective.DOColor (theColor, 0.3f);

				theColor = NextObjective.color;
				theColor.a = 0.67f;
				NextObjective.DOColor (theColor, 0.3f);

				theColor = NextNextObjective.color;
				theColor.a = 0.34f;
				NextNextObjective.DOColor (theColor, 0.3f);

				foreach (Image _img in CrossHolder) {
						_img.gameObject.SetActive (false);
						theColor = _img.color;
						theColor.a = 0;
						_img.color = theColor;
						_img.gameObject.SetActive (true);
						theColor.a = 1;
						_img.DOColor (theColor, 0.3f);
				}

				// Only marks that are still active get re-faded; HideVisuals leaves them active
				// while fading them, so the miss count survives a hide.
				foreach (Image _img in Cross) {
						if (_img.gameObject.activeSelf == true) {
								_img.gameObject.SetActive (false);
								theColor = _img.color;
								theColor.a = 0;
								_img.color = theColor;
								_img.gameObject.SetActive (true);
								theColor.a = 1;
								_img.DOColor (theColor, 0.3f);
						}
				}
		}

		public void HideVisuals()
		{
				// Forces each object active at its full display alpha so the fade-out always
				// starts from the visible state.
				ObjectiveTitle.gameObject.SetActive (true);
				CurrentObjective.gameObject.SetActive (true);
				NextObjective.gameObject.SetActive (true);
				NextNextObjective.gameObject.SetActive (true);

				theColor = ObjectiveTitle.color;
				theColor.a = 1;
				ObjectiveTitle.color = theColor;

				theColor = CurrentObjective.color;
				theColor.a = 1;
				CurrentObjective.color = theColor;

				theColor = NextObjective.color;
				theColor.a = 0.67f;
				NextObjective.color = theColor;

				theColor = NextNextObjective.color;
				theColor.a = 0.34f;
				NextNextObjective.color = theColor;

				theColor = ObjectiveTitle.color;
				theColor.a = 0;
				ObjectiveTitle.DOColor (theColor, 0.3f);

				theColor = CurrentObjective.color;
				theColor.a = 0;
				CurrentObjective.DOColor (theColor, 0.3f);

				theColor = NextObjective.color;
				theColor.a = 0;
				NextObjective.DOColor (theColor, 0.3f);

				theColor = NextNextObjective.color;
				theColor.a = 0;
				NextNextObjective.DOColor (theColor, 0.3f);


				// The 0.3 s wait in DisableGameobject matches the tween length, so each object
				// switches off as it reaches zero alpha.
				StartCoroutine ("DisableGameobject", ObjectiveTitle.gameObject);
				StartCoroutine ("DisableGameobject", CurrentObjective.gameObject);
				StartCoroutine ("DisableGameobject", NextObjective.gameObject);
				StartCoroutine ("DisableGameobject", NextNextObjective.gameObject);


				foreach (Image _img in CrossHolder) {
						_img.gameObject.SetActive (true);
						theColor = _img.color;
						theColor.a = 1;
						_img.color = theColor;
						theColor.a = 0;
						_img.DOColor (theColor, 0.3f);
						StartCoroutine ("DisableGameobject", _img.gameObject);
				}

				// Marks are faded but given no DisableGameobject, so they stay active and keep the
				// miss count for ResumeVisuals.
				foreach (Image _img in Cross) {
						if (_img.gameObject.activeSelf == true) {
								theColor = _img.color;
								theColor.a = 1;
								_img.color = theColor;
								theColor.a = 0;
								_img.DOColor (theColor, 0.3f);	
						}
				}
		}

		/// <summary>
		/// Called after an objective is met: counts the turn on Controller, moves the queue forward
		/// and draws a new last entry, so {1, -2, 3} becomes {-2, 3, new}.
		/// </summary>
		public void ReEvaluateObjectives()
		{
				Controller.Instance.successfulTurnsPlayed++;
				Objectives [0] = Objectives [1];
				Objectives [1] = Objectives [2];
				Objectives [2] = DecideObjective ();

				LoadObjectives ();
		}

		public void LoadObjectives()
		{
				for (int i = 0; i < Objectives.Length; i++) {
			
						switch (i) {
						case 0:
								CurrentObjective.text = LoadText (Objectives [i]);
								break;
						case 1:
								NextObjective.text = LoadText (Objectives [i]);
								break;

						case 2:
								NextNextObjective.text = LoadText (Objectives [i]);
								break;

						default:
								break;
						}
				}
		}

		/// <summary>
		/// Maps an objective code to its label; any code outside 1 to 3 and -1 to -3, including 0,
		/// gives an empty string.
		/// </summary>
		string LoadText(int x)
		{
				switch (x) {
				case 3:
			
						return "3 Front Flips";
			
				case 2:
			
						return "2 Front Flips";
			
				case 1:
			
						return "1 Front Flip";
			
				case -1:
			
						return "1 Back Flip";
			
				case -2:
			
						return "2 Back Flips";
			
				case -3:
			
						return "3 Back Flips";
			
				default:
			
						return string.Empty;
			
				}
		}

		/// <summary>
		/// Picks back or front with even odds, then draws x from 0 to 16 (the int upper bound is
		/// exclusive). Values 0 to 10 give one flip (11 in 17), 11 to 15 give two (5 in 17), and 16
		/// gives three (1 in 17), signed negative for back flips and positive for front flips.
		/// </summary>
		public int DecideObjective()
		{
				if (Random.Range (0, 2) == 0) {
						int x = Random.Range (0, 17);

						if (x < 11)
								return -1;
						else if (x > 10 && x < 16)
			
								return -2;
			
						else if (x == 16)
			
								return -3;
			
				} else {
						int x = Random.Range (0, 17);

						if (x < 11)
								return 1;
						else if (x > 10 && x < 16)
			
								return 2;
			
						else if (x == 16)
			
								return 3;
			
				}

				return 0;
		}

		IEnumerator DisableGameobject(GameObject go)
		{
				yield return new WaitForSeconds (0.3f);
				go.SetActive (false);
		}

		/// <summary>
		/// Lights the first inactive mark in array order. With three marks, the third call turns on
		/// Cross[2] and calls GameplayToGameover; once every mark is lit, further calls do nothing.
		/// </summary>
		public void CrossTheMark()
		{
				for (int i = 0; i < Cross.Length; i++) {
						if (!Cross [i].gameObject.activeSelf) {
								theColor = Cross [i].color;
								theColor.a = 1;
								Cross [i].color = theColor;
								Cross [i].gameObject.SetActive (true);
								if (i == Cross.Length - 1) {
										GameplayManager.Instance.GameplayToGameover ();
								}
								return;

						}
				}
		}

		/// <summary>
		/// Switches the whole panel off at once, with no fade or coroutine, and hides the miss
		/// marks without resetting their colours.
		/// </summary>
		public void HideArcadeVisualsBugFix()
		{
				ObjectiveTitle.gameObject.SetActive (false);
				CurrentObjective.gameObject.SetActive (false);
				NextObjective.gameObject.SetActive (false);
				NextNextObjective.gameObject.SetActive (false);

				foreach (Image _img in CrossHolder) {
						_img.gameObject.SetActive (false);
				}

				foreach (Image _img in Cross) {
						_img.gameObject.SetActive (false);
				}
		}
}
