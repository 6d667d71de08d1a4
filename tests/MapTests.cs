/*
 * Checks the map screen through whole runs of the game. Each test writes the current and selected
 * city into the prefs of one run, then starts a second run over the same save so that it loads
 * them, and reads the screen as the text Game.Run returns.
 */
using UnityEngine;
using Xunit;

public class MapTests
{
	static string OpenMap(string currentCity, string selectedCity = null)
	{
		// The first run only creates the save folder; the prefs set after it are read when the
		// second Start builds the game over that folder.
		var save = Game.Start();
		PlayerPrefs.SetString("CurrentCity", currentCity);
		if (selectedCity != null) PlayerPrefs.SetString("SelectedCity", selectedCity);
		Game.Start(save);
		return Game.Run("MainMenuScreen.ButtonStart", "wait 0.1");
	}

	[Fact]
	public void TheMapMarksTheCitiesAndDrawsTheRoutes()
	{
		Assert.Equal("MapScreen: Arbor | <LockIcon> | Brook | <SelectedMark> | Cliff | <CurrentMark> | Dale | Elm | <LockIcon> | Ford | <LockIcon>", OpenMap("Cliff"));
		Assert.Equal(10, Game.Find<MapController>().WaysParent.childCount);
		Assert.Contains("Dale | <SelectedMark>", OpenMap("Cliff", "Dale"));
		// Elm is shown locked in the first map, and a saved selection of it comes up as Brook
		// selected instead.
		Assert.Contains("Brook | <SelectedMark>", OpenMap("Cliff", "Elm"));
		// Checked again after two more runs with other selections, so the selection does not
		// change how many routes are drawn.
		Assert.Equal(10, Game.Find<MapController>().WaysParent.childCount);
	}

	[Theory]
	[InlineData("Cliff", "CityInfoController#4.OnButtonClick", "Dale")]
	[InlineData("Cliff", "CityInfoController#3.OnButtonClick", "Brook")]
	[InlineData("Cliff", "CityInfoController#6.OnButtonClick", "Dale")]
	[InlineData("Cliff", "CityInfoController#1.OnButtonClick", "Brook")]
	[InlineData("Arbor", "CityInfoController#3.OnButtonClick", "Brook")]
	public void TappingACitySelectsANeighbour(string current, string tap, string selected)
	{
		OpenMap(current);
		Assert.Contains(selected + " | <SelectedMark>", Game.Run(tap));
		Assert.Equal(selected, PlayerPrefs.GetString("SelectedCity", null));
	}

	[Fact]
	public void TheMapCentresOnTheSelectionAndDragsWithinItsBounds()
	{
		OpenMap("Dale", "Elm");
		var content = Game.Find<MapController>().Content;
		Game.Run("wait 1");
		// With Elm selected from Dale, a second of movement leaves the content at local y -600,
		// and a drag of -100 then moves it by exactly that much.
		Assert.Equal(-600, content.localPosition.y, 3);
		Game.Run("drag 0 -100");
		Assert.Equal(-700, content.localPosition.y, 3);
		Game.Run("drag 30 -5000");
		// A large drag stops at the bound: x stays 0 despite the sideways part of the drag, and y
		// is held at -1000.
		Assert.Equal((0f, -1000f), (content.position.x, content.position.y));
		Game.Run("drag 0 9000");
		Assert.Equal(1600, content.position.y, 3);
		// Even with the map at half scale, reopening it centres the content on the same local y of
		// -600.
		Game.Find<MapController>().transform.localScale = new Vector3(0.5f, 0.5f, 1);
		Game.Run("MapScreen.ButtonBack", "MainMenuScreen.ButtonStart", "wait 1");
		Assert.Equal(-600, content.localPosition.y, 3);
	}

	[Fact]
	public void TheMapLeadsToTheTrainsAndTheTrip()
	{
		OpenMap("Arbor");
		Assert.StartsWith("ChooseTrainScreen:", Game.Run("MapScreen.ButtonTrains"));
		Assert.StartsWith("MapScreen:", Game.Run("ChooseTrainScreen.ButtonBack"));
		Assert.StartsWith("TrainInfoScreen:", Game.Run("MapScreen.ButtonTravel"));
		Assert.StartsWith("MapScreen:", Game.Run("back"));
		Assert.StartsWith("MainMenuScreen:", Game.Run("MapScreen.ButtonBack"));
	}
}
