/*
 * Drives the shop through GameplayManager and ShopManager the way a player would: opening and
 * leaving it, browsing characters with Next and Previous, and unlocking them with saved cash.
 * Shown returns the index of the first active character in the shop's list, or -1 if none is
 * active. Each test checks shop labels, button states, PlayerPrefs and InAppData together, so the
 * UI and saved progress must agree.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class ShopTests : Host
{
    static GameplayManager Game => GameplayManager.Instance;
    static ShopManager Shop => ShopManager.Instance;

    static int Shown() => Shop.SCharacter.ToList().FindIndex(c => c.activeSelf);

    [Fact]
    public void TheShopSellsACharacterForEnoughCashAndBackPutsItIntoPlay()
    {
        Wait(2.1f);
        InAppData.Instance.CreditCash(150);
        Game.OnClickShop();
        // The 0.4 s wait lets the screen switch finish before its panels are checked.
        Wait(0.4f);
        Assert.True(Game.ShopScreen.activeSelf && Game.ShopCharacter.activeSelf);
        Assert.False(Game.GameCharacter.activeSelf);
        Assert.Equal(("150", 0), (Shop.TotalCurrency.text, Shown()));
        Shop.OnClickNextCharacter();
        // Character n costs n × 100, so index 1 shows 100 and index 7 shows 700.
        Assert.Equal(("UNLOCK FOR 100", 1), (Shop.UnlockFor.text, Shown()));
        Assert.True(Shop.UnlockButton.activeSelf);
        // 150 - 100 leaves 50 in both the label and TotalCash, and the bought character also
        // becomes the selected one.
        Shop.unlockCharacter();
        Assert.Equal(("50", 50), (Shop.TotalCurrency.text, PlayerPrefs.GetInt("TotalCash")));
        Assert.True(InAppData.Instance.GetCharacter1());
        Assert.Equal(1, PlayerPrefs.GetInt("SelectedCharacter"));
        Assert.False(Shop.UnlockButton.activeSelf);
        Game.OnClickShopBack();
        Wait(0.4f);
        Assert.False(Game.ShopScreen.activeSelf || Game.ShopCharacter.activeSelf);
        Assert.True(Game.MenuScreen.activeSelf && Game.GameCharacter.activeSelf);
        Controller controller = Controller.Instance;
        // Leaving the shop shows only the selected character among the eight in play, and that
        // character's Animator becomes the controller's animator.
        Assert.Equal(new[] { false, true, false, false, false, false, false, false }, controller.Characters.Select(c => c.activeSelf));
        Assert.Same(controller.Characters[1].GetComponent<Animator>(), controller.animController);
    }

    [Fact]
    public void UnlockingWithTooLittleCashChangesNothing()
    {
        Wait(2.1f);
        InAppData.Instance.CreditCash(150);
        Game.OnClickShop();
        Shop.OnClickNextCharacter();
        Shop.OnClickNextCharacter();
        // Character 2 costs 200, which is more than 150, so the unlock fails and cash, ownership,
        // selection and the label all stay as they were.
        Shop.unlockCharacter();
        Assert.Equal((150, false, 0), (InAppData.Instance.GetTotalCash(), InAppData.Instance.GetCharacter2(), InAppData.Instance.GetSelectedCharacter()));
        Assert.Equal("150", Shop.TotalCurrency.text);
        Assert.True(Shop.UnlockButton.activeSelf);
    }

    [Fact]
    public void BrowsingSelectsOwnedCharactersOnlyAndHidesTheButtonsAtTheEnds()
    {
        Wait(2.1f);
        InAppData.Instance.BuyCharacter2();
        Game.OnClickShop();
        Assert.False(Shop.PreviousButton.activeSelf);
        Shop.OnClickNextCharacter();
        // Moving to an unowned character keeps the selection at 0 and shows the unlock button.
        // Moving to an owned one selects it and hides the button.
        Assert.Equal((0, true), (InAppData.Instance.SelectedCharacter, Shop.UnlockButton.activeSelf));
        Shop.OnClickNextCharacter();
        Assert.Equal((2, false), (InAppData.Instance.SelectedCharacter, Shop.UnlockButton.activeSelf));
        for (int i = 3; i <= 7; i++) Shop.OnClickNextCharacter();
        // At the last index Next is hidden, and the selection stays on 2 because characters 3 to 7
        // are not owned.
        Assert.Equal(("UNLOCK FOR 700", 7, 2), (Shop.UnlockFor.text, Shown(), InAppData.Instance.SelectedCharacter));
        Assert.False(Shop.NextButton.activeSelf);
        Shop.OnClickPreviousCharacter();
        Assert.True(Shop.NextButton.activeSelf);
        for (int i = 5; i >= 0; i--) Shop.OnClickPreviousCharacter();
        Assert.Equal((0, 0), (Shown(), InAppData.Instance.SelectedCharacter));
        Assert.False(Shop.PreviousButton.activeSelf);
    }

    [Fact]
    public void ReopeningTheShopBrowsesOnFromTheSelectedCharacter()
    {
        Wait(2.1f);
        InAppData.Instance.CreditCash(300);
        Game.OnClickShop();
        for (int i = 1; i <= 7; i++) Shop.OnClickNextCharacter();
        Game.OnClickShopBack();
        Wait(0.4f);
        // Browsing alone selected nothing, so the reopened shop starts back at 0. After character
        // 1 is bought, the shop reopens on it and Next goes on to 2.
        Game.OnClickShop();
        Assert.Equal(0, Shown());
        Assert.True(Shop.NextButton.activeSelf);
        Shop.OnClickNextCharacter();
        Assert.Equal(("UNLOCK FOR 100", 1), (Shop.UnlockFor.text, Shown()));
        Shop.unlockCharacter();
        Game.OnClickShopBack();
        Wait(0.4f);
        Game.OnClickShop();
        Assert.Equal(1, Shown());
        Shop.OnClickNextCharacter();
        Assert.Equal(("UNLOCK FOR 200", 2), (Shop.UnlockFor.text, Shown()));
    }

    [Fact]
    public void WithTheLastCharacterSelectedTheShopOpensWithoutNext()
    {
        // With the last character owned and selected, the shop opens on index 7 with Next hidden
        // and Previous shown.
        InAppData.Instance.BuyCharacter7();
        InAppData.Instance.SetSelectedCharacter(7);
        Restart();
        Wait(2.1f);
        Game.OnClickShop();
        Assert.Equal(7, Shown());
        Assert.False(Shop.NextButton.activeSelf);
        Assert.True(Shop.PreviousButton.activeSelf);
    }

    [Fact]
    public void MoreGamesHandsTheDevelopersPageToTheHost()
    {
        Wait(2.1f);
        // OnClickMore must log a request for the host to open the developer's store page.
        Assert.Contains("[host] open https://play.google.com/store/apps/developer?id=Sample+Studio", Output(Game.OnClickMore));
    }
}
