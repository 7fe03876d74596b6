/*
 * Checks StoreController with xUnit through the stub scene. Each test gets a new instance whose
 * constructor resets the static stub state, turns billing off and loads the shop for one frame.
 * Tests then press public methods, advance time with Run so delayed Invokes fire, and read the
 * gold label, the MessageBox text and the open pop-ups.
 */
using System.IO;
using System.Linq;
using ChartboostSDK;
using Soomla.Store;
using Soomla.Store.ValmeraAssets;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;
using Xunit;

public class ShopTests
{
    StoreController shop;
    string Gold => shop.GoldNumber.text;
    /// <summary>
    /// Find only sees objects active in the hierarchy, so this is null whenever MessageBox is
    /// hidden.
    /// </summary>
    static string Message => GameObject.Find("MessageBox/Box/TextMess")?.GetComponent<Text>().text;
    static string[] OpenBoxes => GameObject.Find("PopUp").transform.Cast<Transform>().Select(t => t.gameObject).Where(o => o.activeSelf).Select(o => o.name).ToArray();

    public ShopTests()
    {
        // If an earlier test left a video cached in the static set, this drops it, so ShowAdNow
        // starts with nothing cached.
        Chartboost.showRewardedVideo(CBLocation.Default);
        PlayerPrefs.DeleteAll();
        SoomlaStore.BillingPays = false;
        Open();
    }

    void Open()
    {
        shop = ShopScene.Load();
        // AddComponent has already run Awake and OnEnable; this first frame runs Start and then
        // Update.
        Engine.Frame(0.1f);
    }

    static void Run(float seconds)
    {
        for (var t = 0f; t < seconds; t += 0.1f) Engine.Frame(0.1f);
    }

    void Press(string button, params object[] arguments) => typeof(StoreController).GetMethod(button).Invoke(shop, arguments);

    [Fact]
    public void OpeningTheShopStartsANewPlayerAtZeroAndShowsSavedGold()
    {
        Assert.Equal("0", Gold);
        // A new player's 0 is expected to be written to the Gold key on open, not only shown.
        Assert.True(PlayerPrefs.HasKey("Gold"));
        Assert.Empty(OpenBoxes);
        PlayerPrefs.SetInt("Gold", 500);
        Open();
        Assert.Equal("500", Gold);
    }

    [Fact]
    public void BuyingAnItemSpendsItsPrice()
    {
        shop.PlayerBuyItem(120);
        Engine.Frame(0.1f);
        Assert.Equal("-120", Gold);
    }

    [Fact]
    public void BackKeyShowsExitBoxAndExitGameQuits()
    {
        Input.held.Add(KeyCode.Escape);
        Engine.Frame(0.1f);
        Input.held.Clear();
        Assert.Equal(new[] { "ExitGameBox" }, OpenBoxes);
        // ExitGame is expected to reach Application.Quit, whose Engine.Unload(null) leaves
        // loadedLevelName null.
        shop.ExitGame();
        Assert.Null(Application.loadedLevelName);
    }

    [Fact]
    public void BackToGameSavesPrefsAndLoadsTheGame()
    {
        shop.CheatGold();
        PlayerPrefs.SetString("char_2", "true");
        shop.BackToGame();
        Assert.Equal("game", Application.loadedLevelName);
        Assert.Contains("char_2\ttrue", File.ReadAllLines("PlayerPrefs.txt"));
    }

    [Fact]
    public void TheTwentyFirstCheatTapAddsGems()
    {
        for (var i = 0; i < 20; i++) shop.CheatGold();
        Assert.Equal(0, PlayerPrefs.GetInt("Gold"));
        shop.CheatGold();
        Assert.Equal(50000, PlayerPrefs.GetInt("Gold"));
    }

    [Fact]
    public void TheTwentyFirstResetTapDeletesAllPrefs()
    {
        // Buying at a price of -900 leaves 900 Gold, so the Gold key exists before the reset taps.
        shop.PlayerBuyItem(-900);
        for (var i = 0; i < 20; i++) shop.DeletePlayerPref();
        Assert.True(PlayerPrefs.HasKey("Gold"));
        shop.DeletePlayerPref();
        Assert.False(PlayerPrefs.HasKey("Gold"));
        // GetInt reads 0 here whether or not Gold was written back, since a missing key also gives
        // 0.
        shop.PlayerBuyItem(0);
        Assert.Equal(0, PlayerPrefs.GetInt("Gold"));
    }

    [Theory]
    [InlineData(1, "2000", "You have bought 2.000 Gems successfully!")]
    [InlineData(2, "11000", "You have bought 11.000 Gems successfully!")]
    [InlineData(3, "50000", "You have bought 50.000 Gems!")]
    public void APaidGemPackIsCreditedOnceAtTheNextCheck(int pack, string gems, string message)
    {
        SoomlaStore.BillingPays = true;
        Press("BuyGoldPack" + pack);
        Assert.Equal("Please don't leave the SHOP until Gems are added to your game", Message);
        // With BillingPays set, BuyItem credits the Soomla balance during the press. Gold is still
        // 0 at 1.5 seconds yet holds the pack amount by 5.5 seconds, so the shop is expected to
        // pick the balance up on a later check.
        Run(1.5f);
        Assert.Equal("0", Gold);
        Run(4);
        Assert.Equal(gems, Gold);
        // The messages write thousands with a dot, and the 50000 pack's text lacks "successfully".
        Assert.Equal(message, Message);
    }

    [Fact]
    public void AnUnpaidGemPackAddsNothing()
    {
        shop.BuyGoldPack2();
        Run(3);
        Assert.Equal("0", Gold);
        Assert.Equal("Please don't leave the SHOP until Gems are added to your game", Message);
    }

    class NoItems : IStoreAssets
    {
        public VirtualCurrency[] GetCurrencies() => new VirtualCurrency[0];
        public VirtualCurrencyPack[] GetCurrencyPacks() => new VirtualCurrencyPack[0];
    }

    [Fact]
    public void AStoreErrorAsksToTryAgain()
    {
        // An empty catalogue makes StoreInventory throw VirtualItemNotFoundException for any id;
        // the shop is expected to catch it and show the retry message.
        SoomlaStore.Initialize(new NoItems());
        shop.BuyGoldPack3();
        Assert.Equal("Opps, please try again", Message);
    }

    [Fact]
    public void TheDownloadRewardIsGivenOnce()
    {
        shop.DownloadAdsAndGetReward1();
        Assert.Equal("+500 Gems", Message);
        shop.DownloadAdsAndGetReward1();
        Assert.Equal("You've already got this reward", Message);
        Run(3);
        Assert.Equal("500", Gold);
    }

    [Fact]
    public void ChartboostVideoIsCachedThenPlayedForGems()
    {
        // The first press finds no Chartboost video and is expected to cache one. The second press
        // plays it, the stub completes it at once, and 20 is credited.
        shop.ShowAdNow();
        Assert.Equal("There is no video to watch, please come back later", Message);
        shop.ShowAdNow();
        Assert.Equal("20 Gems have been added!", Message);
        Assert.Equal(20, PlayerPrefs.GetInt("Gold"));
        shop.DontHaveVideo();
        Assert.Equal("Don't have any videos at this time. Please come back later.", Message);
    }

    [Theory]
    [InlineData(ShowResult.Finished, "20 Gems have been added!", 20)]
    [InlineData(ShowResult.Skipped, "Opps.Seems you skipped video before reaching the end.", 0)]
    [InlineData(ShowResult.Failed, "The video failed to be shown.", 0)]
    public void UnityAdsVideoEndsWithItsOwnMessage(ShowResult result, string message, int gems)
    {
        Advertisement.MakeReady("rewardedVideo", result);
        // The stub's Show calls resultCallback inside ShowAdNow, so the message and Gold are
        // checked without running frames.
        shop.ShowAdNow();
        Assert.Equal(message, Message);
        Assert.Equal(gems, PlayerPrefs.GetInt("Gold"));
    }

    [Theory]
    [InlineData("RateBoxShowToGetFreeChar", "RateBox", "RateGame", "SelectedDeTu")]
    [InlineData("LikeBoxShowToGetFreeChar", "LikeBox", "LikeFB", "SelectedItem")]
    [InlineData("RateBoxShowToGetFreeChar", "RateBox", "DownloadAdsAndGetReward2", "SelectedDeTu")]
    public void ALockedCharacterIsGivenAndThankedASecondLater(string show, string box, string unlock, string selectionKey)
    {
        PlayerPrefs.SetString("char_3", "false");
        Press(show, "char_3");
        Assert.Equal(new[] { box }, OpenBoxes);
        // Each unlock sets char_3 to true and selects it under the key its box uses; only RateGame
        // also writes Rated.
        Press(unlock);
        Assert.Equal("true", PlayerPrefs.GetString("char_3"));
        Assert.Equal("char_3", PlayerPrefs.GetString(selectionKey));
        Assert.Equal(unlock == "RateGame", PlayerPrefs.HasKey("Rated"));
        // The thanks message is expected between 0.8 and 1.1 seconds after the unlock; until then
        // MessageBox is hidden, so Message is null.
        Run(0.8f);
        Assert.Null(Message);
        Run(0.3f);
        Assert.Equal("Thank you!", Message);
    }

    [Fact]
    public void AnUnlockedCharacterIsLeftAsItIs()
    {
        PlayerPrefs.SetString("char_3", "true");
        shop.LikeBoxShowToGetFreeChar("char_3");
        shop.LikeFB();
        Assert.False(PlayerPrefs.HasKey("SelectedItem"));
    }

    [Fact]
    public void PleaseWaitAndGiftCodeBoxesOpen()
    {
        shop.ShowPleaseWaitBox("Loading");
        Assert.Equal("Loading", GameObject.Find("PleaseWaitBox/Box/TextMess").GetComponent<Text>().text);
        // Finding the TextMess above proves PleaseWaitBox was active; afterwards only GiftCodeBox
        // is open, so PleaseWaitBox is expected to have closed.
        shop.GiftCodeBoxShow();
        Assert.Equal(new[] { "GiftCodeBox" }, OpenBoxes);
    }
}
