/*
 * Tests for the timed gift, gem purchases, purchase restore and menu music, built on GameTest's
 * restart and frame helpers. The static properties look up the singletons on every access, so
 * after Restart they read the new run's data. RestartWithGiftDue saves a gift that is already
 * overdue, restarts, and pins the frame on which the gift panel opens.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

public class GiftShopTests : GameTest {
    static GamePlayerData Player { get { return GamePlayerManager.GetInstance().getData(); } }
    static MenuManagerUI Ui { get { return MenuManagerUI.Instance; } }
    static int Gems { get { return ResourceManager.GetInstance().getData().Gem; } }

    // Saves a gift that has just come due, then starts the game again up to 0.15 s.
    void RestartWithGiftDue(int giftCount) {
        // A 60 s gift that started 61 s ago is one second overdue when the game starts again.
        Player.giftActivity = new Activity(60, DateTime.Now.AddSeconds(-61));
        Player.giftCount = giftCount;
        PersistenceManager.GetInstance().Save();
        Restart();
        StartMenu();
        // Eight frames are about 0.133 s, so the panel must still be hidden here and must open on
        // the ninth frame.
        Frames(8);
        Assert.False(Ui.giftPanel.activeSelf);
        Frames(1);
        Assert.True(Ui.giftPanel.activeSelf);
    }

    [Fact]
    public void AFirstStartSchedulesAGiftThatOpensNothingBeforeItsTime() {
        StartMenu();
        Activity gift = Player.giftActivity;
        // The first gift lasts 14400 to 17999 s, four hours up to just under five, and its start
        // is already in the save file.
        Assert.InRange(gift.durationInSeconds, 14400, 17999);
        Assert.Equal(gift.start, PersistenceManager.GetInstance().Load().playerData.giftActivity.start);

        Restart();
        StartMenu();
        Frames(20);
        Assert.False(Ui.giftPanel.activeSelf);
        Assert.Equal(gift.start, Player.giftActivity.start);
        Assert.Equal(gift.RemainingTime.Hours, GamePlayerManager.GetInstance().hoursLeft);

        // setDaysLast returns true only for a new best: 3 is stored, then 2 is refused and bestDay
        // stays 3.
        Assert.True(GamePlayerManager.GetInstance().setDaysLast(3));
        Assert.False(GamePlayerManager.GetInstance().setDaysLast(2));
        Assert.Equal(3, Player.bestDay);
    }

    [Fact]
    public void ADueGiftGivesGemsAndSchedulesTheNextOne() {
        StartMenu();
        // A gift count of 1 pays 50 gems, raises the count to 2 and schedules a gift of 18000 to
        // 25199 s, five hours up to just under seven.
        RestartWithGiftDue(1);

        Assert.Equal(50, Gems);
        Assert.Equal("50 Gems", Ui.giftText.text);
        Assert.Equal(2, Player.giftCount);
        Activity next = Player.giftActivity;
        Assert.InRange(next.durationInSeconds, 18000, 25199);
        Assert.Equal(next.start, PersistenceManager.GetInstance().Load().playerData.giftActivity.start);
        TimeSpan left = next.RemainingTime;
        Assert.Equal(string.Format("{0}h {1}m", (int)left.TotalHours, left.Minutes), Ui.nextGiftText.text);
        Frames(1);
        Assert.Equal(left.Hours, GamePlayerManager.GetInstance().hoursLeft);
        Assert.Equal(left.Minutes, GamePlayerManager.GetInstance().minutesLeft);
    }

    [Fact]
    public void EveryFifthGiftUnlocksALockedCharacterOrGivesGemsWhenNoneIsLeft() {
        StartMenu();
        // A count of 4 makes this the fifth gift: it unlocks a locked character, resets the count
        // to 0 and pays no gems.
        RestartWithGiftDue(4);
        string unlocked = Ui.giftText.text;
        Assert.Contains(unlocked, new[] { "Max", "Zoe" });
        Assert.True(CharacterManager.GetInstance().getCharacter(unlocked).unlockState);
        Assert.Equal(0, Player.giftCount);
        Assert.Equal(0, Gems);

        // Unlocking the other character leaves none locked, so the next fifth gift pays 50 gems
        // instead.
        CharacterManager.GetInstance().UnlockCharacter(unlocked == "Max" ? "Zoe" : "Max");
        RestartWithGiftDue(4);
        Assert.Equal("50 Gems", Ui.giftText.text);
        Assert.Equal(0, Player.giftCount);
    }

    [Fact]
    public void TheShopAddsGemsOnlyWhenTheStoreIsPaid() {
        Assert.Contains("OnInitialized: PASS", Logs(StartMenu));
        PurchaseManager shop = PurchaseManager.GetInstance();
        // While FakeStore.pays is false, the purchase fails, the failure is logged with the
        // product id, and no gems are added.
        Assert.Contains(Logs(() => shop.BuyConsumable(50)), l => l.StartsWith("OnPurchaseFailed: FAIL. Product: 'gem_50'"));
        Assert.Equal(0, Gems);

        FakeStore.pays = true;
        // 50 + 275 + 600 + 1875 + 6300 = 9100 gems, which are also written to the save.
        foreach (int amount in new[] { 50, 275, 600, 1875, 6300 }) shop.BuyConsumable(amount);
        Assert.Equal(9100, Gems);
        Assert.Equal(9100, PersistenceManager.GetInstance().Load().resourceData.Gem);
        // An amount with no product, such as 51, logs nothing and leaves the gems unchanged.
        Assert.Empty(Logs(() => shop.BuyConsumable(51)));
        Assert.Equal(9100, Gems);
    }

    [Fact]
    public void RestoringAsksAppleOnlyAndBothNeedAnInitialisedStore() {
        StartMenu();
        PurchaseManager shop = PurchaseManager.GetInstance();
        // Restore is refused on LinuxEditor and goes ahead once the platform is IPhonePlayer.
        Assert.Equal(new List<string> { "RestorePurchases FAIL. Not supported on this platform. Current = LinuxEditor" }, Logs(shop.RestorePurchases));
        Application.platform = RuntimePlatform.IPhonePlayer;
        Assert.Equal(new List<string> { "RestorePurchases started ...", "RestorePurchases continuing: True. If no further messages, no purchases available to restore." },
            Logs(shop.RestorePurchases));

        // With the store controller cleared, both buying and restoring report that the store is
        // not initialized.
        PurchaseManager.m_StoreController = null;
        Assert.Equal(new List<string> { "BuyProductID FAIL. Not initialized." }, Logs(() => shop.BuyConsumable(50)));
        Assert.Equal(new List<string> { "RestorePurchases FAIL. Not initialized." }, Logs(shop.RestorePurchases));
    }

    [Fact]
    public void TheMenuPlaysOneOfTwoSoundtracksUnlessMusicIsOff() {
        StartMenu();
        GameMusicManager music = Find<GameMusicManager>();
        Assert.Contains(music._musicSource.clip.name, new[] { "OST 29", "OST 30" });
        // Loading the other clip as well shows that either random choice is a valid resource.
        Assert.IsType<AudioClip>(Resources.Load(music._musicSource.clip.name == "OST 29" ? "OST 30" : "OST 29"));
        Assert.True(music._musicSource.isPlaying);
        Assert.True(music._ambientSource.isPlaying);

        // Saving with musicOn false and restarting leaves both the music and the ambient sources
        // stopped.
        GameSceneManager.GetInstance().Load(new SceneInfo { musicOn = false, soundOn = true });
        PersistenceManager.GetInstance().Save();
        Restart();
        StartMenu();
        music = Find<GameMusicManager>();
        Assert.False(music._musicSource.isPlaying);
        Assert.False(music._ambientSource.isPlaying);
    }
}
