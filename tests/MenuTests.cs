/*
 * Checks that Start shows the map for a new player, with Arbor current and Brook selected, and
 * that back from the menu requests a quit.
 */
using UnityEngine;
using Xunit;

public class MenuTests
{
	[Fact]
	public void StartOpensTheMapAndBackQuits()
	{
		Game.Start();
		Assert.StartsWith("MainMenuScreen:", Game.Run());
		Assert.Equal("MapScreen: Arbor | <CurrentMark> | Brook | <SelectedMark> | Cliff | <LockIcon> | Dale | <LockIcon> | Elm | <LockIcon> | Ford | <LockIcon>", Game.Run("MainMenuScreen.ButtonStart", "wait 1"));
		Assert.StartsWith("MainMenuScreen:", Game.Run("back"));
		Assert.False(Application.QuitRequested);
		Game.Run("back");
		Assert.True(Application.QuitRequested);
	}
}
