/*
 * Checks the train list, purchases, video unlocks, upgrades and coin videos by driving the UI
 * through commands. What persists is checked by restarting over the same save folder, and coins
 * and levels are read through PlayerPrefs, which the tests also set directly before or during a
 * run.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class TrainTests
{
	const string List = "MapScreen.ButtonTrains";

	[Fact]
	public void TheListBuysAndChoosesTrainsAndKeepsThem()
	{
		var save = Game.Returning(1000);
		var screen = Game.Run("MainMenuScreen.ButtonStart", List, "wait 0.1");
		Assert.Contains("1 | 1 | 1 | 2+<color=#00ff00>0</color>+<color=#ff00ff>0</color> | 0 | 20 | [Trains/Steam] | <MarkIcon> | 2 |", screen);
		Assert.Contains("1500 | 60 | [Trains/Diesel] | <LockIconMoney> | <PriceLabel> |", screen);
		Assert.DoesNotContain("<VideoLock>", screen);
		// The Diesel is listed at 1500, more than the 1000 coins this player has.
		Assert.EndsWith("Popup: Not enough coins", Game.Run("TrainInfoController#2.OnButtonClick"));

		PlayerPrefs.SetInt("Coins", 2000);
		// With 2000 coins the second tap buys the Diesel and returns to the map.
		Assert.StartsWith("MapScreen:", Game.Run("PopupController.ButtonClose", "TrainInfoController#2.OnButtonClick"));
		Game.Start(save);
		screen = Game.Run("MainMenuScreen.ButtonStart", List, "wait 0.1");
		Assert.Contains("[Trains/Diesel] | <MarkIcon> |", screen);
		// 2000 coins minus the 1500 price leaves the 500 shown at the end of the list after the
		// restart.
		Assert.EndsWith("| 500", screen);
		Game.Run("TrainInfoController#1.OnButtonClick");
		// Tapping the first train moves the mark back to the Steam.
		Assert.Contains("[Trains/Steam] | <MarkIcon>", Game.Run(List, "wait 0.1"));
	}

	[Fact]
	public void AVideoUnlocksATrainForOneTripWithoutCoins()
	{
		Game.Returning(0);
		// A loaded rewarded video adds the <VideoLock> to the Diesel, unlike the list in the test
		// above, where no video was loaded.
		AdsWrapper.Instance.LoadRewardedVideo(true);
		Assert.Contains("[Trains/Diesel] | <PriceLabel> | <VideoLock> |", Game.Run("MainMenuScreen.ButtonStart", List, "wait 0.1"));
		Assert.StartsWith("GameScreen:", Game.Run("TrainInfoController#2.OnButtonClick", "MapScreen.ButtonTravel"));
		// The Diesel trip starts with the coins still at 0, so the unlock charged nothing.
		Assert.Equal(0, PlayerPrefs.GetInt("Coins"));
	}

	[Fact]
	public void TheFirstTravelOfTheFirstSessionGoesStraightToTheGame()
	{
		var save = Game.Start();
		Assert.StartsWith("GameScreen:", Game.Run("MainMenuScreen.ButtonStart", "wait 0.1", "MapScreen.ButtonTravel"));
		Game.Start(save);
		// The second run over the same save is no longer the first session, so travel stops at the
		// train info screen.
		Assert.StartsWith("TrainInfoScreen:", Game.Run("MainMenuScreen.ButtonStart", "wait 0.1", "MapScreen.ButtonTravel"));
	}

	[Fact]
	public void UpgradesChargeTheNextLevelUpToTheTop()
	{
		var save = Game.Returning(500);
		// Brakes at level 4 is shown without an <UpgradeButton>, so it cannot be raised further.
		PlayerPrefs.SetInt("Steam.Brakes", 4);
		var screen = Game.Run("MainMenuScreen.ButtonStart", "wait 0.1", "MapScreen.ButtonTravel");
		Assert.Equal("TrainInfoScreen: 500 | Engine | 100 | <UpgradeButton> | Stop | 80 | <UpgradeButton> | Brakes | 400 | Regular wagons | 150 | <UpgradeButton> | Medium wagons | 300 | <UpgradeButton> | Big wagons | 500 | <UpgradeButton>", screen);
		// Buying an engine level costs 100, leaving 400, and the next level is priced at 200.
		Assert.StartsWith("TrainInfoScreen: 400 | Engine | 200 |", Game.Run("TrainParamController#1.OnClick"));
		Assert.Equal(1, PlayerPrefs.GetInt("Steam.Engine"));
		Assert.Equal(0.4f, Game.Find<TrainParamController>(1).ValueBar.fillAmount);
		// A click on the third parameter leaves the coins at 400.
		Assert.StartsWith("TrainInfoScreen: 400 |", Game.Run("TrainParamController#3.OnClick"));
		// The sixth click is refused with 400 coins, and the coins stay at 400.
		Assert.EndsWith("Popup: Not enough coins", Game.Run("TrainParamController#6.OnClick"));
		Assert.Equal(400, PlayerPrefs.GetInt("Coins"));
		Assert.StartsWith("GameScreen:", Game.Run("PopupController.ButtonClose", "TrainInfoScreen.OnNextButton"));
		Assert.StartsWith("MainMenuScreen:", Game.Run("back", "MainMenuScreen.ButtonStart", "MapScreen.ButtonTravel", "TrainInfoScreen.ButtonBack", "back"));
		Game.Start(save);
		// A new run over the save keeps both the engine level and the remaining coins.
		Assert.StartsWith("TrainInfoScreen: 400 | Engine | 200 |", Game.Run("MainMenuScreen.ButtonStart", "MapScreen.ButtonTravel"));
	}

	[Fact]
	public void AVideoGivesCoinsThreeTimesARun()
	{
		Game.Returning(0);
		Assert.DoesNotContain("<AddCoinsButton>", Game.Run("MainMenuScreen.ButtonStart", "wait 0.1", "MapScreen.ButtonTravel"));
		AdsWrapper.Instance.LoadRewardedVideo(true);
		// Leaving and reopening the info screen after the video loads is what makes the
		// <AddCoinsButton> appear.
		Game.Run("TrainInfoScreen.ButtonBack", "MapScreen.ButtonTravel");
		for (var i = 0; i < 3; i++)
			Assert.EndsWith("Popup: You got 500 coins!", Game.Run("TrainInfoScreen.OnAddCoinsButton"));
		Assert.DoesNotContain("<AddCoinsButton>", Game.Run());
		// Three rewards of 500 give 1500, after which the button is gone.
		Assert.Equal(1500, PlayerPrefs.GetInt("Coins"));
	}

	[Fact]
	public void MoreGamesOpensTheLink()
	{
		// Console output is redirected so that the logged OpenURL call can be checked.
		var output = new StringWriter();
		System.Console.SetOut(output);
		Game.Start();
		Game.Run("MainMenuScreen.ButtonMoreGames");
		Assert.Contains("Application.OpenURL https://play.google.com/store/apps", output.ToString());
	}
}
