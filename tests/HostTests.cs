/*
 * Plays a whole session with no money saved. It starts from the title and presses the test button
 * three times in Main until Battle begins. It then returns to the title, where the first price
 * reads 200.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class HostTests : GameTest {
	[Fact]
	public void PlaysFromTitleThroughMainToBattleAndBack() {
		Prefs("MONEY=0");
		Start();
		Run("wait 1.5", "click title startButton", "wait 2.1", "show");
		Assert.Contains("scene: Main", output.ToString());
		Run("wait 4", "click robot test", "wait 12", "click robot test", "wait 12", "click robot test", "wait 15", "show");
		Assert.Equal("Battle", Host.sceneName);
		Run("wait 7.5", "click boku titleButton", "wait 2.1", "show");
		Assert.Equal("Title", Host.sceneName);
		Assert.Contains("price0: 200", output.ToString());
	}
}
