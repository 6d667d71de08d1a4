using System;
using System.IO;
using System.Linq;
using Dordevel.UI;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Runs the game as Program does, one run after another in this process.
static class Game
{
	// A new run over the save folder (a new player's when null): the statics of a run start afresh.
	public static string Start(string save = null, Func<string, bool> bindCabin = null)
	{
		PlayerLoop.Reset();
		typeof(MainMenuScreen).TypeInitializer.Invoke(null, null);
		typeof(TrainInfoScreen).TypeInitializer.Invoke(null, null);
		Application.persistentDataPath = save ?? Directory.CreateTempSubdirectory().FullName;
		Program.Build(bindCabin ?? (title => true));
		PlayerLoop.Step(Program.FRAME);
		return Application.persistentDataPath;
	}

	// A player past the first session, with these coins.
	public static string Returning(int coins, Func<string, bool> bindCabin = null)
	{
		var save = Start();
		PlayerPrefs.SetInt("Coins", coins);
		return Start(save, bindCabin);
	}

	public static string Run(params string[] commands)
	{
		foreach (var command in commands)
			Program.Execute(command);
		return Program.Describe();
	}

	public static T Find<T>(int n = 1) => Program.Find<T>(n);

	// Drives to the next station and stops within its platform, or runs past it.
	public static void Drive(bool stop)
	{
		var train = Find<TrainController>();
		var arrived = false;
		Action<int, int, int> onArrived = (a, s, n) => arrived = true;
		train.BetweenStations += onArrived;
		while (!arrived)
		{
			var speed = train.GetCurrentSpeed();
			Program.Execute(stop && train.DistanceToPlatform < speed * speed / 6 + 1 ? "CabinController.ButtonBrake" : "CabinController.ButtonThrottle");
		}
		train.BetweenStations -= onArrived;
	}
}
