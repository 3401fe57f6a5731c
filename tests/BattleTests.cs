using System;
using System.Globalization;
using System.IO;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class BattleTests : GameTest {
	static bokuScript boku { get { return Find<bokuScript>("boku"); } }

	void startBattle(params string[] prefs) {
		Prefs(prefs);
		Start("Battle");
		Run("wait 7.1");
	}

	void runUntilEnd() {
		for (int i = 0; i < 60 * 300 && boku.alive && !boku.end; i++) Host.Frame();
	}

	[Fact]
	public void StartSetsLifeAndMachineCountsAndWalksIn() {
		Prefs("LEVEL=1", "REMAINING=0", "HUMAN=30");
		Start("Battle");
		Run("wait 1", "click boku battleButton", "wait 2");
		Assert.Equal(("/ 364000", 364000), (Text("maxLife"), boku.life));
		Assert.Equal(("15", "15", "0"), (Text("fighterCount"), Text("tankCount"), Text("drillCount")));
		Assert.True(GameObject.FindWithTag("fighter") == null);
		Run("wait 4.1", "click boku battleButton", "wait 1");
		Assert.Equal(5f, boku.transform.position.x, 2);
		Assert.Equal(-660f, GameObject.Find("selectGroup").transform.localPosition.x);
		Assert.NotNull(GameObject.FindWithTag("fighter"));
	}

	[Fact]
	public void RobotItemTakesOneHumanAndRemainingLifeCarriesOver() {
		startBattle("ITEMLEVEL=1/1/1/1/1/1/1/0/0", "REMAINING=100000");
		Assert.Equal(("15", "14", "1"), (Text("fighterCount"), Text("tankCount"), Text("drillCount")));
		Assert.Equal(100000, boku.life);
	}

	[Fact]
	public void CreatureDestroysEveryMachineAndTheRemainingLifeIsKept() {
		startBattle("HUMAN=2", "STOCK=1");
		Run("click boku battleButton");
		Run("wait 3");
		Assert.True(boku.life < 364000);
		runUntilEnd();
		Assert.True(boku.end && boku.alive);
		Assert.Equal((boku.life, 0), (Pref("REMAINING"), Pref("STOCK")));
		Run("wait 2.1");
		Assert.Equal(0f, boku.endGroup.transform.localPosition.y);
	}

	[Fact]
	public void MachinesWearTheCreatureDownAndItsLevelRises() {
		startBattle("REMAINING=20000", "MONEY=500");
		Run("click boku battleButton");
		runUntilEnd();
		Assert.False(boku.alive);
		Assert.Equal((2, 0, 500), (Pref("LEVEL"), Pref("REMAINING"), Pref("MONEY")));
		Run("wait 2.1");
		Assert.Equal(1800, Pref("MONEY"));
	}

	[Fact]
	public void AttackTakesItsDamageEachFrameItTouchesAMachineUntilItDies() {
		startBattle("HUMAN=1");
		Run("click boku battleButton", "wait 2");
		enemyClass fighter = Find<enemyClass>("fighter(Clone)");
		float life = fighter.life;
		int hits = 0;
		for (int i = 0; i < 60 * 20 && life > 0; i++) {
			Host.Frame();
			Assert.Contains(life - fighter.life, new[] { 0f, 130f });
			if (fighter.life < life) hits++;
			life = fighter.life;
		}
		Assert.True(life <= 0);
		Assert.Equal(100, hits);
	}

	int[] skipDamages() {
		Run("click boku skipButton", "wait 3.9");
		MatchCollection logged = Regex.Matches(output.ToString(), @"^\d+(\.\d+)?$", RegexOptions.Multiline);
		int[] damages = new int[logged.Count];
		for (int i = 0; i < damages.Length; i++) damages[i] = Mathf.RoundToInt(float.Parse(logged[i].Value));
		return damages;
	}

	[Fact]
	public void SkipFiresOneMissileAMachineAndRecordsTheLifeLeft() {
		startBattle("LEVEL=1", "REMAINING=0");
		int[] damages = skipDamages();
		Assert.Equal(30, damages.Length);
		foreach (int d in damages) Assert.InRange(d, 3900, 5850);
		Run("wait 2");
		Assert.True(boku.alive && boku.end);
		Assert.Equal(364000 - Sum(damages), Pref("REMAINING"));
		Assert.Equal(Pref("REMAINING"), boku.life);
	}

	static int Sum(int[] values) { int s = 0; foreach (int v in values) s += v; return s; }

	[Fact]
	public void SkipWithLittleLifeLeftKillsTheCreature() {
		startBattle("LEVEL=1", "REMAINING=100000");
		skipDamages();
		Run("wait 2");
		Assert.False(boku.alive);
		Assert.Equal((2, 0), (Pref("LEVEL"), Pref("REMAINING")));
	}

	[Fact]
	public void SkipDamageOfTheRobotsFollowsTheirItemLevels() {
		startBattle("ITEMLEVEL=1/1/1/0/0/1/1/1/0", "HUMAN=2");
		int[] damages = skipDamages();
		// The drill: 92137 * 8 / 130 / 1120 * (400..500) * 658; the heri: 65812 * 6 / 130 / 600 * (100..200) * 658 * 3.
		Assert.Equal(2, damages.Length);
		Assert.InRange(damages[0], 1332000, 1666000);
		Assert.InRange(damages[1], 999000, 1999000);
	}

	[Fact]
	public void ShareAsksForThePermissionThenSharesWithTheScreenshot() {
		Directory.CreateDirectory(Path.Combine(folder, "ncmb", "URL"));
		File.WriteAllText(Path.Combine(folder, "ncmb", "URL", "4xZuToWsKNkwjtTF"), "url=https://example.org/ios\n");
		startBattle();
		Run("click boku tweetButton", "wait 1");
		Assert.Equal(0f, GameObject.Find("Respawn").transform.localPosition.y);
		Run("wait 2.1");
		Assert.Equal(1, Pref("PERMISSION_CHANGE"));
		Run("wait 3.1");
		Assert.Contains("[share] なにか　を　ころしました　#ひとたがやし\n【あいほん】https://example.org/ios \n【あんどろ】http://bit.ly/ICFCzV ", output.ToString());
		Assert.False(File.Exists(Path.Combine(folder, "screenShot.png")));

		Run("quit");
		Start("Battle");
		Run("click boku tweetButton", "wait 0.1");
		Assert.True(File.Exists(Path.Combine(folder, "screenShot.png")));
		Assert.Contains("【あんどろ】http://bit.ly/ICFCzV, " + folder + "/screenShot.png)", output.ToString());
		Assert.Contains("[android] com.example.localNotification.Share(なにか", output.ToString());
		Assert.Equal((1, 0), (Pref("TWEET"), Pref("PERMISSION_CHANGE")));
	}

	[Fact]
	public void TitleButtonAndBackKeyReturnToTitle() {
		startBattle();
		Run("key escape");
		Assert.Equal((0f, 0f), (GameObject.Find("quit").transform.position.y, Time.timeScale));
		Run("key escape", "click boku titleButton", "wait 1.9");
		Assert.Equal((-1000f, "Battle"), (GameObject.Find("quit").transform.position.y, Host.sceneName));
		Run("wait 0.2");
		Assert.Equal("Title", Host.sceneName);

		startBattle("HUMAN=0");
		Run("click boku battleButton", "wait 4", "key escape", "wait 2.1");
		Assert.Equal("Title", Host.sceneName);
	}

	[Fact]
	public void PauseSchedulesTheFullEnergyNotificationUnlessAdFree() {
		startBattle("CHARGE_START_TIME=" + DateTime.Now.AddMinutes(-10).ToString(CultureInfo.InvariantCulture), "ITEMLEVEL=1/1/3/1/1/1/0/0/0");
		RunIn("ar-SA", "pause");
		Assert.Matches(@"sendNotification\(.+, 71\d, 12071207\)", output.ToString());
		Run("resume");
		Assert.Contains("cancelNotification(12071207)", output.ToString());

		startBattle("CHARGELESS=1");
		Run("pause");
		Assert.DoesNotContain("sendNotification(", output.ToString().Substring(output.ToString().LastIndexOf("cancelNotification")));
	}
}
