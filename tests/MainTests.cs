/*
 * Drives the Main scene. Each dig round is answered by pressing the key or swipe that matches the
 * current target tile's condition. Further tests cover the tutorial, level progress into Battle,
 * the quit panel, the energy notification on pause and the scrolling scenery. The target is looked
 * up fresh each time from the robot's count at the stage's current level, so it moves on after
 * every successful dig.
 */
using System;
using UnityEngine;
using Xunit;

public class MainTests : GameTest {
	/// <summary>
	/// Both arrays are indexed by condition: 0 is left, 1 up, 2 right and 3 down. For example,
	/// condition 2 maps to "right" or "swipe 200 0".
	/// </summary>
	static readonly string[] keys = { "left", "up", "right", "down" };
	static readonly string[] swipes = { "swipe -200 0", "swipe 0 200", "swipe 200 0", "swipe 0 -200" };

	static robotScript robot { get { return Find<robotScript>("robot"); } }
	static stageScript stage { get { return Find<stageScript>("Stage"); } }
	static objectScript target {
		// Picks the child of digParent whose name is the dig count for the current level. At count
		// 0 that is child "0".
		get { return GameObject.Find("digParent").transform.FindChild(robot.count[stage.level].ToString()).GetComponent<objectScript>(); }
	}

	void startRound(params string[] prefs) {
		Prefs(prefs.Length > 0 ? prefs : new[] { "MONEY=0" });
		Start("Main");
		// Writes MONEY=0 when no prefs are given, then waits 3.5 seconds so the round is ready and
		// its target sits at x 0.
		Run("wait 3.5");
	}

	void hit() { Run("key " + keys[target.condition], "wait 0.2"); }
	/// <summary>
	/// The next direction modulo arrowLength differs from the target's key whenever arrowLength is
	/// above 1. For example, with condition 2 and arrowLength 3 this gives (2 + 1) % 3 = 0, which
	/// is "left".
	/// </summary>
	void miss() { Run("key " + keys[(target.condition + 1) % stage.arrowLength], "wait 0.2"); }

	[Fact]
	public void FirstPlayShowsTheTutorialOnce() {
		Start("Main");
		Run("wait 4");
		Assert.Equal(0f, GameObject.Find("tutorial").transform.localPosition.y);
		Assert.Equal(1, Pref("TUTORIAL"));
		Run("wait 18");
		Assert.True(GameObject.FindWithTag("tutorial") == null);

		startRound();
		Assert.True(GameObject.FindWithTag("tutorial") == null);
	}

	[Fact]
	public void DigRoundTilesComeInAndTheCountdownWaitsForInput() {
		startRound();
		Assert.Equal(5, GameObject.FindGameObjectsWithTag("Dig").Length);
		Assert.Equal(0f, target.transform.position.x, 3);
		Run("wait 5");
		// With no input, the meter still reads 20 after five seconds.
		Assert.Equal("20", Text("meterText"));
	}

	[Fact]
	public void MatchingKeyDigsTheTileAndItsItemsReachTheCounter() {
		startRound();
		int items = GameObject.FindGameObjectsWithTag("digItem").Length;
		Assert.InRange(items, 1, 5);
		objectScript first = target;
		hit();
		Assert.Equal("001", Text("digCount"));
		Assert.NotSame(first, target);
		Run("wait 3");
		Assert.Equal(items.ToString(), Text("money"));
	}

	[Fact]
	public void WrongKeyKeepsTheTileAndCostsTime() {
		startRound();
		objectScript first = target;
		miss();
		Assert.Same(first, target);
		// The count stays at 0 because no tile was dug, and the meter drops to 19 shortly
		// afterwards.
		Assert.Equal(-5 + 5, robot.count[0]);
		Run("wait 0.6");
		Assert.Equal("19", Text("meterText"));
	}

	[Fact]
	public void SwipeCountsAsItsDirectionAndATapAsNothing() {
		startRound();
		// A 10-by-10 drag counts as a tap: no direction is taken, the target is not dug and the
		// meter holds at 20.
		Run("swipe 10 10", "wait 1");
		Assert.Equal("20", Text("meterText"));
		Run(swipes[target.condition], "wait 0.2");
		Assert.Equal("001", Text("digCount"));
	}

	[Fact]
	public void ThreeRoundsLeadToBattleWithTheCountsSaved() {
		startRound();
		for (int i = 0; i < 3; i++) hit();
		Run("wait 26");
		Assert.Equal(1, stage.level);
		Assert.Equal(3, stage.arrowLength);
		// After the first level, arrowLength is level + 2 (level 1 gives 3, level 2 gives 4), and
		// the item count matches the saved MONEY.
		Assert.Equal(Pref("MONEY"), stage.itemCount);
		Run("wait 1");
		for (int i = 0; i < 3; i++) hit();
		Run("wait 8");
		Assert.Equal((2, 4), (stage.level, stage.arrowLength));
		for (int i = 0; i < 3; i++) hit();
		float manY = GameObject.FindWithTag("GetMan").transform.position.y;
		Run("wait 0.1");
		// Right after the third dig of the third level, the GetMan object rises more than one unit
		// within 0.1 s.
		Assert.True(GameObject.FindWithTag("GetMan").transform.position.y > manY + 1);
		Run("wait 3.9");
		Assert.Equal("003", Text("humanCount"));
		Run("wait 2.5");
		// Each of the three levels took three digs, and the saved DIG, PLANT and HUMAN totals are
		// each 3.
		Assert.Equal((3, 3, 3), (Pref("DIG"), Pref("PLANT"), Pref("HUMAN")));
		Run("wait 2.1");
		Assert.Equal("Battle", Host.sceneName);
	}

	[Fact]
	public void RoundWithNoHitGoesBackToTitle() {
		startRound();
		miss();
		Run("wait 24");
		Assert.Equal("Title", Host.sceneName);
	}

	[Fact]
	public void TestButtonFillsTheDigRound() {
		startRound("MONEY=100");
		Run("click robot test");
		// The counts are zero-padded to three digits.
		Assert.Equal(("060", "280"), (Text("digCount"), Text("money")));
	}

	[Fact]
	public void BackKeyTogglesTheQuitPanelAndTime() {
		startRound();
		Run("key escape");
		// The first escape raises the quit panel to y 0 and sets timeScale to 0. The second escape
		// sends the panel back to -1000 and restores timeScale to 1.
		Assert.Equal((0f, 0f), (GameObject.Find("quit").transform.position.y, Time.timeScale));
		Run("key escape");
		Assert.Equal((-1000f, 1f), (GameObject.Find("quit").transform.position.y, Time.timeScale));
	}

	[Fact]
	public void PauseSchedulesTheFullEnergyNotificationUnlessAdFree() {
		// The charge start is written with DateTime.ToString under the current culture, ten
		// minutes in the past.
		startRound("MONEY=0", "CHARGE_START_TIME=" + DateTime.Now.AddMinutes(-10).ToString());
		Run("pause");
		// The pattern accepts a second argument from 1190 to 1199. Resuming cancels with the same
		// number 12071207.
		Assert.Matches(@"sendNotification\(.+, 119\d, 12071207\)", output.ToString());
		Run("resume");
		Assert.Contains("cancelNotification(12071207)", output.ToString());

		startRound("MONEY=0", "CHARGELESS=1");
		// The output is cleared so the earlier round's message cannot satisfy the DoesNotContain
		// check.
		output.GetStringBuilder().Clear();
		Run("pause");
		Assert.DoesNotContain("sendNotification", output.ToString());
	}

	[Fact]
	public void BuildingsScrollOnlyWhileTheStageMovesAndGoPastTheEdge() {
		Start("Main");
		Run("wait 0.1");
		Transform building = GameObject.Find("tokai(Clone)").transform;
		Transform cloud = GameObject.Find("cloud(Clone)").transform;
		float cloudX = cloud.position.x;
		Run("wait 1");
		// The building keeps x 10 for its first second, while the cloud drifts between 0.29 and
		// 0.71 units left in that second.
		Assert.Equal(10f, building.position.x, 3);
		Assert.InRange(cloudX - cloud.position.x, 0.29f, 0.71f);
		Run("wait 2");
		// Two seconds later the building has moved to about 10 - 4 * 0.5 = 8.
		Assert.Equal(10f - 4 * 0.5f, building.position.x, 1);
		// Placed at -10.99, the cloud is gone one tenth of a second later.
		cloud.position = new Vector2(-10.99f, 0);
		Run("wait 0.1");
		Assert.True(cloud.gameObject == null);
	}
}
