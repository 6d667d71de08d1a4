/*
 * Checks trips in the cabin. Travel saves an owned current train, restarts over that save and goes
 * through the menu, map and train info to the game screen, and Game.Drive then runs the train to
 * each next station. Results, coins and the new city are checked after the trip and after a
 * restart.
 */
using UnityEngine;
using Xunit;

public class TripTests
{
	static string Travel(string train = "Steam", System.Func<string, bool> bindCabin = null)
	{
		var save = Game.Start();
		PlayerPrefs.SetString("CurrentTrain", train);
		// The train is also marked as owned in the prefs before the second run loads it.
		PlayerPrefs.SetInt(train + ".Owned", 1);
		Game.Start(save, bindCabin);
		return Game.Run("MainMenuScreen.ButtonStart", "wait 0.1", "MapScreen.ButtonTravel", "TrainInfoScreen.OnNextButton");
	}

	[Fact]
	public void TravelShowsTheCabinOfTheCurrentTrain()
	{
		Assert.Equal("GameScreen: 0 km/h | 200 m | 0/20", Travel());
		var screen = Game.Find<Dordevel.UI.GameScreen>();
		Assert.True(screen.Fader.gameObject.activeSelf);
		Game.Run("wait 2");
		// The fader shown at the start of the trip is hidden after two seconds.
		Assert.False(screen.Fader.gameObject.activeSelf);
		Assert.Equal("Steam", screen.CabinsParent.GetComponentsInChildren<CabinController>()[0].name);
		// When the cabin binding refuses the Steam title, the trip ends on the main menu instead
		// of the game screen.
		Assert.StartsWith("MainMenuScreen:", Travel("Steam", title => title != "Steam"));
	}

	[Fact]
	public void StopsWithinPlatformsBoardAndRunningPastMisses()
	{
		Travel();
		Game.Drive(true);
		Assert.Equal("GameScreen: 0 km/h | 200 m | 15/20 | +15", Game.Run());
		Game.Drive(false);
		// Running past the second station leaves the count at 15/20.
		Assert.EndsWith("| 15/20", Game.Run("wait 2"));
		Travel();
		Game.Run("CabinController.ButtonThrottle", "wait 3");
		var steam = Game.Find<TrainController>().GetCurrentSpeed();
		Travel("Diesel");
		Game.Run("CabinController.ButtonThrottle", "wait 3");
		// After the same three seconds of throttle, the Diesel is going twice as fast as the
		// Steam.
		Assert.Equal(2 * steam, Game.Find<TrainController>().GetCurrentSpeed(), 3);
	}

	[Theory]
	[InlineData(true, -1)]
	[InlineData(false, 1)]
	public void TheRivalConcedesOnlyWhenEveryStationWasServed(bool serveAll, int direction)
	{
		Travel();
		var rival = Game.Find<Rigidbody>();
		Game.Drive(true);
		Assert.InRange(rival.position.z, -8, 4);
		Game.Drive(serveAll);
		Game.Drive(true);
		var z = rival.position.z;
		Game.Run("wait 1");
		// After the third stop the rival moves toward negative z only when the second station was
		// also served; otherwise it moves toward positive z.
		Assert.Equal(direction, System.Math.Sign(rival.position.z - z));
	}

	[Theory]
	[InlineData(false, 80)]
	[InlineData(true, 120)]
	public void TheTripEndsWithItsResultsAndReward(bool bonus, int coins)
	{
		Travel();
		if (bonus) AdsWrapper.Instance.LoadRewardedVideo(true);
		for (var i = 0; i < 4; i++)
			Game.Drive(true);
		Assert.EndsWith("| 20 | 4 | 80 | 0 | 0 | " + (bonus ? "20 | 4 | 120 | 0 | 66" : "66"), Game.Run("wait 3.5"));
		// The 80 coins of the trip are saved before any claim; the bonus claim raises them to 120
		// once the game is restarted.
		Assert.Equal(80, PlayerPrefs.GetInt("Coins"));
		Assert.Contains("Brook | <CurrentMark>", Game.Run(bonus ? "ResultsController.OnBonusClaimButton" : "ResultsController.OnClaimButton", "wait 0.1"));
		Game.Start(Application.persistentDataPath);
		Assert.Equal((coins, 66, "Brook"), (PlayerPrefs.GetInt("Coins"), PlayerPrefs.GetInt("Experience"), PlayerPrefs.GetString("CurrentCity", null)));
	}

	[Fact]
	public void BackDuringATripReturnsToTheMenuAndLocksAVideoTrainAgain()
	{
		Game.Returning(0);
		AdsWrapper.Instance.LoadRewardedVideo(true);
		Game.Run("MainMenuScreen.ButtonStart", "MapScreen.ButtonTrains", "wait 0.1", "TrainInfoController#2.OnButtonClick", "MapScreen.ButtonTravel", "CabinController.ButtonThrottle");
		var sound = Game.Find<TrainController>().EngineSound;
		Assert.True(sound.isPlaying);
		Assert.StartsWith("MainMenuScreen:", Game.Run("back"));
		// Going back stops the engine sound, puts the Steam back as the current train, and locks
		// the Diesel behind the video again.
		Assert.False(sound.isPlaying);
		Assert.Equal("Steam", PlayerPrefs.GetString("CurrentTrain", null));
		Assert.Contains("[Trains/Diesel] | <PriceLabel> | <VideoLock>", Game.Run("MainMenuScreen.ButtonStart", "MapScreen.ButtonTrains", "wait 0.1"));
	}
}
