/*
 * Drives the Title scene: the shop's display and purchases, the energy meter's charge and stock,
 * the reward offer after a round, the ad-free purchase, interstitials on leaving the shop,
 * stories, the quit panel, pause notifications and the return from a round. Saved values come from
 * Prefs before Start, and results are read back through PlayerPrefs, on-screen texts and the
 * captured console.
 */
using System;
using System.Globalization;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

public class TitleTests : GameTest {
	/// <summary>
	/// Checks only the red and blue channels, to three decimals. For example, level 100 expects 100
	/// / 255 ≈ 0.392.
	/// </summary>
	static void AssertGrey(Color c, int level) {
		Assert.Equal(level / 255f, c.r, 3);
		Assert.Equal(level / 255f, c.b, 3);
	}

	[Fact]
	public void StartScreenShowsMoneyShopAndUnlockedBrains() {
		Prefs("MONEY=5000", "LEVEL=3");
		Start();
		// One frame runs before the texts are read.
		Host.Frame();
		Assert.Equal("5000", Text("money"));
		Assert.Equal(("200", "1", "2"), (Text("price0"), Text("level0"), Text("nextLevel0")));
		Assert.Equal("6000", Text("price6"));
		// Item 6 costs 6000, more than the 5000 held, and is drawn at grey 100. The affordable
		// item 0, at 200, is drawn at 206.
		AssertGrey(Find<Text>("price6").color, 100);
		AssertGrey(Find<Text>("price0").color, 206);
		Assert.Equal("max", Text("nextLevel8"));
		// With LEVEL=3, only brains 0 and 1 are opaque.
		for (int i = 0; i < 7; i++) Assert.Equal(i < 2 ? 1f : 0f, Find<SpriteRenderer>("brain" + i).color.a);
	}

	[Fact]
	public void FullMeterPlaysAndRestartsTheChargeClock() {
		Start();
		// Fresh prefs fill the stock to 1 within 1.2 seconds.
		Run("wait 1.2");
		Assert.Equal(1, Pref("STOCK"));
		DateTime clicked = Host.deviceClock;
		Run("click title startButton", "wait 1.9");
		// The scene is still Title 1.9 seconds after the click and becomes Main by 2.1 seconds.
		Assert.Equal("Title", Host.sceneName);
		Run("wait 0.2");
		Assert.Equal("Main", Host.sceneName);
		DateTime chargeStart = DateTime.Parse(PlayerPrefs.GetString("CHARGE_START_TIME"));
		// The saved charge start lies 74 to 76 seconds after the device clock at the click.
		Assert.InRange((chargeStart - clicked).TotalSeconds, 74, 76);
	}

	[Fact]
	public void ChargeTimeSavedUnderOneDeviceLanguageIsReadUnderAnother() {
		Prefs("MONEY=0");
		Start();
		// In .NET, th-TH and ar-SA default to non-Gregorian calendars. The charge time saved under
		// the first culture must therefore still parse under the second, which is checked by the
		// 1800–1899 notification pattern and the arrival in Main.
		RunIn("th-TH", "wait 1.2", "click title startButton", "wait 2.1");
		RunIn("ar-SA", "pause", "resume", "quit");
		Start();
		RunIn("ar-SA", "wait 1.2", "click title startButton", "wait 2.1");
		Assert.Matches(@"sendNotification\(.+, 18\d\d, 12071207\)", output.ToString());
		Assert.Equal("Main", Host.sceneName);
	}

	[Fact]
	public void MeterChargesOverThirtyMinutesAndTestFullChargeFillsIt() {
		Prefs("STOCK=0", "CHARGE_START_TIME=" + DateTime.Now.AddMinutes(-10).ToString());
		Start();
		Run("wait 1.5", "click title startButton", "wait 2.5");
		// With the charge started ten minutes earlier and no stock, the start button leaves the
		// scene on Title and the meter reads 20. After another 1200 seconds the stock reaches 1.
		Assert.Equal(("Title", "20"), (Host.sceneName, Text("meterText")));
		Run("wait 1200");
		Assert.Equal(1, Pref("STOCK"));

		Prefs("STOCK=0", "CHARGE_START_TIME=" + DateTime.Now.ToString());
		Start();
		Run("wait 1.5", "click title testFullCharge", "wait 1.1");
		// The test button fills the stock at once and blanks the meter text.
		Assert.Equal((1, ""), (Pref("STOCK"), Text("meterText")));
	}

	// Back from a round with no energy in stock: the reward offer may open.
	void backFromARound(int adsCount) {
		Prefs("CONDITION=1", "STOCK=0", "ADS_COUNT=" + adsCount, "CHARGE_START_TIME=" + DateTime.Now.ToString());
		Start();
	}

	[Fact]
	public void RewardOfferPlaysTheVideoAndFillsTheMeter() {
		backFromARound(0);
		// The first click, within 1.5 seconds, plays no video and raises ADS_COUNT from 0 to 1.
		// The second click plays the video and fills the stock.
		Run("click title adsButton", "wait 1.5");
		Assert.DoesNotContain("[ads] video", output.ToString());
		Assert.Equal(1, Pref("ADS_COUNT"));
		Run("click title adsButton");
		Assert.Contains("[ads] video", output.ToString());
		Assert.Equal(1, Pref("STOCK"));
	}

	[Fact]
	public void RewardOfferLeftAloneFallsBackToTheCharge() {
		backFromARound(0);
		Run("wait 1.5");
		Assert.Equal(1, Pref("ADS_COUNT"));
		Run("wait 13.5", "click title adsButton");
		// Left for 15 seconds, the offer lapses: ADS_COUNT returns to 0, the meter reads 30 and a
		// click no longer plays a video.
		Assert.Equal((0, "30"), (Pref("ADS_COUNT"), Text("meterText")));
		Assert.DoesNotContain("[ads] video", output.ToString());
	}

	[Fact]
	public void RewardChanceFallsWithEachOfferInARow() {
		backFromARound(5);
		Run("wait 1.5");
		// Under the default seed of 1, a count of 5 gets no offer and is reset to 0.
		Assert.Equal(0, Pref("ADS_COUNT"));
	}

	[Fact]
	public void ShopBuysAnAffordableLevel() {
		Prefs("MONEY=5000");
		Start();
		Run("wait 0.1", "click title itemButton 0");
		// Item 0 goes from level 1 to 2, money drops from 5000 to 4800, and the next price shows
		// 1000. Item 6, at 6000, is unaffordable, so the second click changes nothing.
		Assert.Equal(("2/1/1/1/1/1/0/0/0", 4800, "1000"), (PlayerPrefs.GetString("ITEMLEVEL"), Pref("MONEY"), Text("price0")));
		Assert.True(Find<AudioSource>("buySound").isPlaying);
		Run("click title itemButton 6");
		Assert.Equal(("2/1/1/1/1/1/0/0/0", 4800), (PlayerPrefs.GetString("ITEMLEVEL"), Pref("MONEY")));
	}

	[Fact]
	public void ShopItemAtItsTopLevelCannotBeBought() {
		Prefs("MONEY=50000", "ITEMLEVEL=7/1/1/1/1/1/3/0/0");
		Start();
		Run("wait 0.1", "click title itemButton 0", "click title itemButton 6");
		// Items at their top level show "max", and the next-level text is a single space. Clicks
		// change neither the money nor ITEMLEVEL.
		Assert.Equal(("max", "max", " "), (Text("price0"), Text("level0"), Text("nextLevel0")));
		Assert.Equal((50000, "7/1/1/1/1/1/3/0/0"), (Pref("MONEY"), PlayerPrefs.GetString("ITEMLEVEL")));
	}

	[Fact]
	public void AdFreePurchaseStaysUnpaidUnlessTheStoreAnswersPaid() {
		Start();
		Run("wait 0.1", "click title itemButton 100");
		// Until AnswerPaid is called, the purchase reports OnPurchaseFailed and CHARGELESS stays
		// 0.
		Assert.Equal(0, PlayerPrefs.GetInt("CHARGELESS"));
		Assert.Contains("OnPurchaseFailed", output.ToString());

		UnityPurchasing.AnswerPaid();
		Run("click title itemButton 100");
		Assert.Equal((1, "max"), (PlayerPrefs.GetInt("CHARGELESS"), Text("level9")));
		Assert.True(Find<titleScript>("title").chargeless);
		PlayerPrefs.SetInt("CHARGELESS", 0);
		Run("click title itemButton 100");
		// With chargeless already set on the title, another click leaves the reset pref at 0.
		Assert.Equal(0, PlayerPrefs.GetInt("CHARGELESS"));
	}

	int interstitialsAfterLeavingTheShop() {
		// Enters the shop, leaves it with escape and waits 0.6 seconds.
		Run("click title trandition 1", "click title shopTrandition true", "wait 1", "key escape", "wait 0.6");
		// Counts every interstitial line in the whole output so far, so the count is cumulative.
		// Split yields one more piece than there are matches.
		int count = output.ToString().Split("[admob] interstitial").Length - 1;
		Run("wait 1");
		return count;
	}

	[Fact]
	public void InterstitialShowsOnEveryOtherShopExit() {
		Start();
		Run("wait 0.5");
		Assert.Equal(1, interstitialsAfterLeavingTheShop());
		Assert.Equal(1, interstitialsAfterLeavingTheShop());
		// The cumulative counts 1, 1, 2 mean an interstitial was shown on the first and third
		// exits but not on the second.
		Assert.Equal(2, interstitialsAfterLeavingTheShop());
	}

	[Fact]
	public void NoInterstitialWhenAdFree() {
		Prefs("CHARGELESS=1");
		Start();
		Run("wait 0.5");
		Assert.Equal(0, interstitialsAfterLeavingTheShop());
	}

	[Fact]
	public void StoriesOpenOnlyForUnlockedBrainsAndCloseBack() {
		Prefs("LEVEL=3");
		Start();
		titleScript title = Find<titleScript>("title");
		Run("wait 0.5", "click title trandition 2", "wait 1");
		// Opening stories switches the music to bgm1. Story 0 spreads kakeraGroup 0 and 6 to x
		// -7.5 and 7.5.
		Assert.Equal("bgm1", title.bgm.clip.name);
		Run("click title scenarioButton 0", "wait 1.1");
		Assert.Equal("story 0", Text("story"));
		Assert.Equal((-7.5f, 7.5f), (title.kakeraGroup[0].transform.position.x, title.kakeraGroup[6].transform.position.x));
		// While a story is open, further scenario clicks leave its text unchanged.
		Run("click title scenarioButton 1", "click title scenarioButton 2", "wait 0.1");
		Assert.Equal("story 0", Text("story"));

		Find<scenarioScript>("title").scenarioStop();
		Run("wait 1.1");
		// After the stop, the text clears and kakeraGroup 0 returns to x -4.5, so story 1 can then
		// open.
		Assert.Equal(("", -4.5f), (Text("story"), title.kakeraGroup[0].transform.position.x));
		Run("click title scenarioButton 1");
		Assert.Equal("story 1", Text("story"));

		Run("key escape", "wait 1");
		// Escape brings back bgm0 and returns allGroup to x 0.
		Assert.Equal(("bgm0", 0f), (title.bgm.clip.name, title.allGroup.transform.position.x));
	}

	[Fact]
	public void BackKeyTogglesTheQuitPanelAndTime() {
		Start();
		Transform quit = GameObject.Find("quit").transform;
		Run("wait 0.1", "key escape");
		Assert.Equal((0f, 0f), (quit.position.y, Time.timeScale));
		Run("key escape");
		Assert.Equal((-1000f, 1f), (quit.position.y, Time.timeScale));
		// The cansel button hides the panel and restores time just as a second escape does. The
		// quit button sets Host.quit within a second.
		Run("key escape", "click quit cansel");
		Assert.Equal((-1000f, 1f), (quit.position.y, Time.timeScale));
		Run("click quit quit", "wait 1");
		Assert.True(Host.quit);
	}

	[Fact]
	public void PauseWhileChargingSchedulesTheFullEnergyNotification() {
		Prefs("STOCK=0", "CHARGE_START_TIME=" + DateTime.Now.AddMinutes(-10).ToString());
		Start();
		Run("wait 2", "pause");
		// Ten minutes into charging, the pattern accepts a second argument from 1100 to 1199.
		// Resuming cancels with the same number 12071207.
		Assert.Matches(@"\[android\] com\.example\.localNotification\.sendNotification\(.+, 11\d\d, 12071207\)", output.ToString());
		Run("resume");
		Assert.Contains("[android] com.example.localNotification.cancelNotification(12071207)", output.ToString());
	}

	[Fact]
	public void ComingBackFromARoundReturnsHomeAndClearsTheDead() {
		Prefs("CONDITION=2", "STOCK=0");
		Start();
		GameObject dead = new GameObject("wreck");
		dead.tag = "dead";
		Find<titleScript>("title").allGroup.transform.position = new Vector2(0, -8.87f);
		Run("wait 1.1");
		// Within 1.1 seconds, the object tagged dead is destroyed and allGroup moves from y -8.87
		// back to 0.
		Assert.True(dead == null);
		Assert.Equal(0f, Find<titleScript>("title").allGroup.transform.position.y);
	}
}
