/*
 * Holds the player's saved progress (three best scores, a cash balance, seven character ownership
 * flags and the selected character index) in fields mirrored to ObscuredPrefs under keys that
 * match the field names. Start publishes the component as the static Instance, then either loads
 * every key or, if any one key is absent, resets everything through WriteDefaults. Each setter,
 * buy method and cash method updates its field first and then writes the same value back, so
 * fields and storage stay in step. Other scripts reach it through Instance, which stays null until
 * this component's Start has run.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class InAppData : MonoBehaviour
{
		[HideInInspector]	public int ClassicBestScore;

		public int TimedBestScore;
		public int ArcadeBestScore;
		public int TotalCash;
		public bool Character1;
		public bool Character2;
		public bool Character3;
		public bool Character4;
		public bool Character5;
		public bool Character6;
		public bool Character7;

		public int SelectedCharacter;

		public static InAppData Instance{ get { return instance;}}

		private static InAppData instance;

		void Start()
		{
				instance = this;

				// All twelve keys must be present to load. If even one is missing, as on a first
				// launch, control goes to WriteDefaults, which zeroes every value, including cash
				// and owned characters.
				if (ObscuredPrefs.HasKey ("ClassicBestScore") && ObscuredPrefs.HasKey ("TimedBestScore") && ObscuredPrefs.HasKey ("ArcadeBestScore") && ObscuredPrefs.HasKey ("TotalCash") && ObscuredPrefs.HasKey ("Character1") && ObscuredPrefs.HasKey ("Character2") && ObscuredPrefs.HasKey ("Character3") && ObscuredPrefs.HasKey ("Character4") && ObscuredPrefs.HasKey ("Character5") && ObscuredPrefs.HasKey ("Character6") && ObscuredPrefs.HasKey ("Character7") && ObscuredPrefs.HasKey ("SelectedCharacter")) {

						ClassicBestScore = ObscuredPrefs.GetInt ("ClassicBestScore");
						TimedBestScore = ObscuredPrefs.GetInt ("TimedBestScore");
						ArcadeBestScore = ObscuredPrefs.GetInt ("ArcadeBestScore");
						TotalCash = ObscuredPrefs.GetInt ("TotalCash");
						Character1 = ObscuredPrefs.GetBool ("Character1");
						Character2 = ObscuredPrefs.GetBool ("Character2");
						Character3 = ObscuredPrefs.GetBool ("Character3");
						Character4 = ObscuredPrefs.GetBool ("Character4");
						Character5 = ObscuredPrefs.GetBool ("Character5");
						Character6 = ObscuredPrefs.GetBool ("Character6");
						Character7 = ObscuredPrefs.GetBool ("Character7");
						SelectedCharacter = ObscuredPrefs.GetInt ("SelectedCharacter");
				} else {
						WriteDefaults ();
				}
		}

		/// <summary>
		/// Sets every field to zero or false and stores each one, so the next Start finds all
		/// twelve keys and takes the load branch.
		/// </summary>
		void WriteDefaults()
		{
				ClassicBestScore = 0;
				ObscuredPrefs.SetInt ("ClassicBestScore", ClassicBestScore);

				TimedBestScore = 0;
				ObscuredPrefs.SetInt ("TimedBestScore", TimedBestScore);

				ArcadeBestScore = 0;
				ObscuredPrefs.SetInt ("ArcadeBestScore", ArcadeBestScore);

				TotalCash = 0;
				ObscuredPrefs.SetInt ("TotalCash", TotalCash);

				Character1 = false;
				ObscuredPrefs.SetBool ("Character1", Character1);

				Character2 = false;
				ObscuredPrefs.SetBool ("Character2", Character2);

				Character3 = false;
				ObscuredPrefs.SetBool ("Character3", Character3);

				Character4 = false;
				ObscuredPrefs.SetBool ("Character4", Character4);

				Character5 = false;
				ObscuredPrefs.SetBool ("Character5", Character5);

				Character6 = false;
				ObscuredPrefs.SetBool ("Character6", Character6);

				Character7 = false;
				ObscuredPrefs.SetBool ("Character7", Character7);

				// Index 0 is the character with no ownership flag; ShopManager treats it as always
				// available at price 0.
				SelectedCharacter = 0;
				ObscuredPrefs.SetInt ("SelectedCharacter", SelectedCharacter);
		}
		#region CHARACTERID
		public int GetSelectedCharacter()
		{
				return SelectedCharacter;
		}

		/// <summary>
		/// Accepts any int without a range check; ShopManager passes values from 0 to 7.
		/// </summary>
		public void SetSelectedCharacter(int x)
		{
				SelectedCharacter = x;
				ObscuredPrefs.SetInt ("SelectedCharacter", SelectedCharacter);
		}

		/// <summary>
		/// Each BuyCharacterN only records ownership. Taking the cash is the caller's job, as
		/// ShopManager.unlockCharacter does with ChargeCash before calling it.
		/// </summary>
		public void BuyCharacter1()
		{
				Character1 = true;
				ObscuredPrefs.SetBool ("Character1", true);
		}

		public void BuyCharacter2()
		{
				Character2 = true;
				ObscuredPrefs.SetBool ("Character2", true);
		}

		public void BuyCharacter3()
		{
				Character3 = true;
				ObscuredPrefs.SetBool ("Character3", true);
		}

		public void BuyCharacter4()
		{
				Character4 = true;
				ObscuredPrefs.SetBool ("Character4", true);
		}

		public void BuyCharacter5()
		{
				Character5 = true;
				ObscuredPrefs.SetBool ("Character5", true);
		}

		public void BuyCharacter6()
		{
				Character6 = true;
				ObscuredPrefs.SetBool ("Character6", true);
		}

		public void BuyCharacter7()
		{
				Character7 = true;
				ObscuredPrefs.SetBool ("Character7", true);
		}

		public bool GetCharacter1()
		{
				return Character1;
		}

		public bool GetCharacter2()
		{
				return Character2;
		}

		public bool GetCharacter3()
		{
				return Character3;
		}

		public bool GetCharacter4()
		{
				return Character4;
		}

		public bool GetCharacter5()
		{
				return Character5;
		}

		public bool GetCharacter6()
		{
				return Character6;
		}

		public bool GetCharacter7()
		{
				return Character7;
		}
		#endregion

		#region BESTSCORE
		public void SetClassicBestScore(int x)
		{
				ClassicBestScore = x;
				ObscuredPrefs.SetInt ("ClassicBestScore", ClassicBestScore);
		}

		/// <summary>
		/// Reads storage rather than the field. SetClassicBestScore writes both, so the two agree
		/// unless the key is changed elsewhere.
		/// </summary>
		public int GetClassicBestScore()
		{
				return ObscuredPrefs.GetInt ("ClassicBestScore");
		}

		public void SetTimedBestScore(int x)
		{
				TimedBestScore = x;
				ObscuredPrefs.SetInt ("TimedBestScore", TimedBestScore);
		}

		/// <summary>
		/// Like GetClassicBestScore, this returns the stored value, not the field.
		/// </summary>
		public int GetTimedBestScore()
		{
				return ObscuredPrefs.GetInt ("TimedBestScore");
		}

		public void SetArcadeBestScore(int x)
		{
				ArcadeBestScore = x;
				ObscuredPrefs.SetInt ("ArcadeBestScore", ArcadeBestScore);
		}

		public int GetArcadeBestScore()
		{
				return ObscuredPrefs.GetInt ("ArcadeBestScore");
		}
		#endregion


		#region TOTALCASH
		/// <summary>
		/// Returns the field, unlike the best-score getters, which read storage.
		/// </summary>
		public int GetTotalCash()
		{
				return TotalCash;
		}

		/// <summary>
		/// Adds x and saves at once; a negative x lowers the balance, and in the default unchecked
		/// context a sum past int.MaxValue wraps.
		/// </summary>
		public void CreditCash(int x)
		{
				TotalCash += x;
				ObscuredPrefs.SetInt ("TotalCash", TotalCash);
		}

		/// <summary>
		/// Subtracts with no floor, so the balance goes negative if the caller skips its own check;
		/// ShopManager.unlockCharacter compares cash with the price first.
		/// </summary>
		public void ChargeCash(int x)
		{
				TotalCash -= x;
				ObscuredPrefs.SetInt ("TotalCash", TotalCash);
		}
		#endregion
}
