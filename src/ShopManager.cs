/*
 * Drives the character shop screen: next and previous buttons step through characters, one
 * SCharacter object is shown at a time, and an unlock button offers locked characters at their
 * Resource.CharacterPrice. Browsing onto a character that InAppData marks as owned, and always
 * onto character 0, selects it at once and saves the choice; browsing onto a locked one leaves the
 * saved selection unchanged. unlockCharacter spends cash to buy the character being viewed and
 * then selects it. ShowShop resets the view to the saved selection each time the screen opens.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShopManager : MonoBehaviour
{
		public GameObject[] GCharacter;
		public GameObject[] SCharacter;

		/// <summary>
		/// CurrentCharacter is the index being viewed. SltdCharacter follows selections made by
		/// browsing and is reloaded from InAppData in Awake and ShowShop; unlockCharacter saves its
		/// choice to InAppData without updating SltdCharacter.
		/// </summary>
		int CurrentCharacter;
		int SltdCharacter;

		public Text TotalCurrency;
		public Text Cost;

		public GameObject UnlockButton;
		public Text UnlockFor;

		public GameObject NextButton;
		public GameObject PreviousButton;


		public static ShopManager Instance{ get { return instance; } }
		static ShopManager instance;

		void Awake()
		{
				instance = this;
				CurrentCharacter = 0;
				// Reads InAppData.Instance, which InAppData assigns in its Start.
				SltdCharacter = InAppData.Instance.GetSelectedCharacter ();
				CurrentCharacter = SltdCharacter;
		}

		public void OnClickNextCharacter()
		{
				CurrentCharacter++;
				// The unlock offer is shown by default and is hidden below only when the character
				// turns out to be owned.
				UnlockButton.SetActive (true);
				// The price is looked up at the new index, so stepping from 2 to 3 shows UNLOCK
				// FOR 300.
				UnlockFor.text = "UNLOCK FOR " + Resource.CharacterPrice [CurrentCharacter].ToString ();

				switch (CurrentCharacter) {
				case 1:
						if (InAppData.Instance.GetCharacter1 ()) {
								SltdCharacter = CurrentCharacter;
								UnlockButton.SetActive (false);
								InAppData.Instance.SetSelectedCharacter (SltdCharacter);
						}
						PreviousButton.SetActive (true);
						break;
				case 2:
						if (InAppData.Instance.GetCharacter2 ()) {
								SltdCharacter = CurrentCharacter;
								UnlockButton.SetActive (false);
								InAppData.Instance.SetSelectedCharacter (SltdCharacter);
						}
						PreviousButton.SetActive (true);
						break;
				case 3:
						if (InAppData.Instance.GetCharacter3 ()) {
								SltdCharacter = CurrentCharacter;
								UnlockButton.SetActive (false);
								InAppData.Instance.SetSelectedCharacter (SltdCharacter);
						}
						PreviousButton.SetActive (true);
						break;
				case 4:
						if (InAppData.Instance.GetCharacter4 ()) {
								SltdCharacter = CurrentCharacter;
								UnlockButton.SetActive (false);
								InAppData.Instance.SetSelectedCharacter (SltdCharacter);
						}
						PreviousButton.SetActive (true);
						break;
				case 5:
						if (InAppData.Instance.GetCharacter5 ()) {
								SltdCharacter = CurrentCharacter;
								UnlockButton.SetActive (false);
								InAppData.Instance.SetSelectedCharacter (SltdCharacter);
						}
						PreviousButton.SetActive (true);
						break;
				case 6:
						if (InAppData.Instance.GetCharacter6 ()) {
								SltdCharacter = CurrentCharacter;
								UnlockButton.SetActive (false);
								InAppData.Instance.SetSelectedCharacter (SltdCharacter);
						}
						PreviousButton.SetActive (true);
						break;
				case 7:
						if (InAppData.Instance.GetCharacter7 ()) {
								SltdCharacter = CurrentCharacter;
								UnlockButton.SetActive (false);
								InAppData.Instance.SetSelectedCharacter (SltdCharacter);
						}
						// Index 7 is the last character reachable with next, so the next button
						// hides here; cases 1 to 6 re-show the previous button instead.
						NextButton.SetActive (false);
						break;

				default:
						break;
				}

				// Leaves active only the object whose index equals the viewed one.
				for (int i = 0; i < SCharacter.Length; i++) {
						SCharacter [i].SetActive (i == CurrentCharacter);
				}
		}

		public void OnClickPreviousCharacter()
		{
				CurrentCharacter--;
				UnlockButton.SetActive (true);
				UnlockFor.text = "UNLOCK FOR " + Resource.CharacterPrice [CurrentCharacter].ToString ();

				switch (CurrentCharacter) {
				// Character 0 needs no purchase, so arriving at it always selects it, and the
				// previous button hides because no lower index exists.
				case 0:
						SltdCharacter = CurrentCharacter;
						UnlockButton.SetActive (false);
						InAppData.Instance.SetSelectedCharacter (SltdCharacter);
						PreviousButton.SetActive (false);
						break;
				case 1:
						if (InAppData.Instance.GetCharacter1 ()) {
								SltdCharacter = CurrentCharacter;
								UnlockButton.SetActive (false);
								InAppData.Instance.SetSelectedCharacter (SltdCharacter);
						}
						// Cases 1 to 6 re-show the next button, which case 7 of
						// OnClickNextCharacter hides.
						NextButton.SetActive (true);
						break;
				case 2:
						if (InAppData.Instance.GetCharacter2 ()) {
								SltdCharacter = CurrentCharacter;
								UnlockButton.SetActive (false);
								InAppData.Instance.SetSelectedCharacter (SltdCharacter);
						}
						NextButton.SetActive (true);
						break;
				case 3:
						if (InAppData.Instance.GetCharacter3 ()) {
								SltdCharacter = CurrentCharacter;
								UnlockButton.SetActive (false);
								InAppData.Instance.SetSelectedCharacter (SltdCharacter);
						}
						NextButton.SetActive (true);
						break;
				case 4:
						if (InAppData.Instance.GetCharacter4 ()) {
								SltdCharacter = CurrentCharacter;
								UnlockButton.SetActive (false);
								InAppData.Instance.SetSelectedCharacter (SltdCharacter);
						}
						NextButton.SetActive (true);
						break;
				case 5:
						if (InAppData.Instance.GetCharacter5 ()) {
								SltdCharacter = CurrentCharacter;
								UnlockButton.SetActive (false);
								InAppData.Instance.SetSelectedCharacter (SltdCharacter);
						}
						NextButton.SetActive (true);
						break;
				case 6:
						if (InAppData.Instance.GetCharacter6 ()) {
								SltdCharacter = CurrentCharacter;
								UnlockButton.SetActive (false);
								InAppData.Instance.SetSelectedCharacter (SltdCharacter);
						}
						NextButton.SetActive (true);
						break;

				default:
						break;
				}

				for (int i = 0; i < SCharacter.Length; i++) {
						SCharacter [i].SetActive (i == CurrentCharacter);
				}
		}

		public void ShowShop()
		{
				SltdCharacter = InAppData.Instance.GetSelectedCharacter ();
				CurrentCharacter = SltdCharacter;
				// The view opens on the saved selection, which is owned or free, so no unlock
				// offer is shown.
				UnlockButton.SetActive (false);
				NextButton.SetActive (true);
				PreviousButton.SetActive (true);

				for (int i = 0; i < SCharacter.Length; i++) {
						SCharacter [i].SetActive (i == SltdCharacter);
				}

				// Hides whichever arrow would step past the first or last SCharacter entry.
				if (SltdCharacter == 0) {
						PreviousButton.SetActive (false);
				} else if (SltdCharacter == SCharacter.Length - 1) {
						NextButton.SetActive (false);
				}

				TotalCurrency.text = InAppData.Instance.GetTotalCash ().ToString ();
		}

		/// <summary>
		/// Buys the viewed character if the balance covers its price. With 450 cash on character 4
		/// (price 400), 400 is charged, Character4 is set, 4 is saved as selected and 50 is
		/// displayed; with too little cash nothing changes.
		/// </summary>
		public void unlockCharacter()
		{
				if (InAppData.Instance.GetTotalCash () >= Resource.CharacterPrice [CurrentCharacter]) {
						InAppData.Instance.ChargeCash (Resource.CharacterPrice [CurrentCharacter]);
						// Character 0 falls to the default case, so charging its price of 0 is the
						// only effect.
						switch (CurrentCharacter) {
						case 1:
								InAppData.Instance.BuyCharacter1 ();
								InAppData.Instance.SetSelectedCharacter (1);
								break;
						case 2:
								InAppData.Instance.BuyCharacter2 ();
								InAppData.Instance.SetSelectedCharacter (2);
								break;
						case 3:
								InAppData.Instance.BuyCharacter3 ();
								InAppData.Instance.SetSelectedCharacter (3);
								break;
						case 4:
								InAppData.Instance.BuyCharacter4 ();
								InAppData.Instance.SetSelectedCharacter (4);
								break;
						case 5:
								InAppData.Instance.BuyCharacter5 ();
								InAppData.Instance.SetSelectedCharacter (5);
								break;
						case 6:
								InAppData.Instance.BuyCharacter6 ();
								InAppData.Instance.SetSelectedCharacter (6);
								break;
						case 7:
								InAppData.Instance.BuyCharacter7 ();
								InAppData.Instance.SetSelectedCharacter (7);
								break;
						default:
								break;
						}

						TotalCurrency.text = InAppData.Instance.GetTotalCash ().ToString ();
						// The viewed character is now owned, so the offer is hidden.
						UnlockButton.SetActive (false);
				}
		}
}
