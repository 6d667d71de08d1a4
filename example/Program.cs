// Unity's part and no more: builds the objects that the scene would hold, runs the installer through a
// SceneContext, steps the frames and reads one command a line from standard input.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using Dordevel.UI;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Zenject;

/// <summary>
/// Seconds per simulated frame: every command ends with one such frame, and wait counts in these
/// steps.
/// </summary>
public static class Program
{
	public const float FRAME = 0.02f;

	public static void Main()
	{
		// SAVE_DIR, when set, decides where the PlayerPrefs file goes; otherwise it is a
		// .traingame folder in the home directory.
		Application.persistentDataPath = Environment.GetEnvironmentVariable("SAVE_DIR") ?? System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".traingame");
		Build(title => true);
		// The first frame runs Awake and Start on all the objects built, before anything is
		// printed.
		PlayerLoop.Step(FRAME);
		Console.WriteLine(Describe());
		// Runs until input ends or the game calls Application.Quit; a failing command only prints
		// its error and the loop goes on.
		for (var line = Console.ReadLine(); line != null && !Application.QuitRequested; line = Console.ReadLine())
		{
			try
			{
				Execute(line);
			}
			catch (Exception e)
			{
				// Reflection wraps a called method's exception in a TargetInvocationException, so
				// the innermost exception holds the useful message.
				Console.WriteLine(e.GetBaseException().Message);
			}
			if (!Application.QuitRequested) Console.WriteLine(Describe());
		}
	}

	// A cabin is made for each train whose title passes bindCabin.
	public static void Build(Func<string, bool> bindCabin)
	{
		var context = new GameObject("SceneContext").AddComponent<SceneContext>();
		var installer = new GameObject("Installer").AddComponent<GameInstaller>();
		var canvas = new GameObject("Canvas").transform;
		installer.Screens = Make<ScreensController>(canvas);
		installer.Screens.Screens = new AbstractScreen[] { Make<MainMenuScreen>(canvas), Make<MapScreen>(canvas), Make<ChooseTrainScreen>(canvas), Make<TrainInfoScreen>(canvas), Make<GameScreen>(canvas) };
		installer.Popup = Make<PopupController>(canvas);
		installer.Popup.gameObject.SetActive(false);
		installer.Train = Make<TrainController>(null);
		installer.Train.Rival.gameObject.AddComponent<Rigidbody>();
		installer.World = Make<WorldController>(null);
		// Each cabin object is named after its train's title, and GameInstaller uses that name as
		// the cabin's binding id.
		installer.Cabins = TrainCollection.Load().Trains.Where(t => bindCabin(t.Title)).Select(t => (CabinController)Make(typeof(CabinController), t.Title, null)).ToArray();
		foreach (var cabin in installer.Cabins) cabin.gameObject.SetActive(false);
		// An inactive parent keeps both templates out of FindObjectsOfType and out of the frame
		// loop.
		var prefabs = new GameObject("Prefabs");
		prefabs.SetActive(false);
		installer.TrainInfoPrefab = Make<TrainInfoController>(prefabs.transform);
		installer.CityInfoPrefab = Make<CityInfoController>(prefabs.transform);

		var map = installer.Screens.Screens.OfType<MapScreen>().First().Map;
		var mapRect = map.GetComponent<RectTransform>();
		// With pivot zero, the map's rect spans (0, 0) to (1000, 800) instead of being centred on
		// it.
		mapRect.sizeDelta = new Vector2(1000, 800);
		mapRect.pivot = Vector2.zero;
		map.WaysParent.SetParent(map.Content);
		var trainInfo = installer.Screens.Screens.OfType<TrainInfoScreen>().First();
		// Six param rows, one for each value of TrainInfo.ParamType.
		for (var i = 0; i < 6; i++) Make<TrainParamController>(trainInfo.ParamsParent);

		context.Installers = new MonoInstaller[] { installer };
	}

	static T Make<T>(Transform parent) where T : Component => (T)Make(typeof(T), typeof(T).Name, parent);

	// Fills each public GameObject or component field with a new child named after the field.
	static Component Make(Type type, string name, Transform parent)
	{
		var go = new GameObject(name);
		go.transform.SetParent(parent);
		// A Transform request returns the new object's own transform; GameObject fields are built
		// this way and take its gameObject.
		if (typeof(Transform).IsAssignableFrom(type)) return go.transform;
		var component = go.AddComponent(type);
		foreach (var field in type.GetFields(BindingFlags.Public | BindingFlags.Instance))
			if (field.FieldType == typeof(GameObject))
				field.SetValue(component, Make(typeof(Transform), field.Name, go.transform).gameObject);
			else if (typeof(Component).IsAssignableFrom(field.FieldType))
				field.SetValue(component, Make(field.FieldType, field.Name, go.transform));
		return component;
	}

	// Runs one command and then one frame: `<Component>[#n].<Method> [args]`, `wait <seconds>`, `drag <dx> <dy>` or `back`.
	public static void Execute(string line)
	{
		var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0) return;
		if (words[0] == "wait")
			for (var t = 0f; t < float.Parse(words[1], CultureInfo.InvariantCulture); t += FRAME) PlayerLoop.Step(FRAME);
		else if (words[0] == "back")
			Input.Press(KeyCode.Escape);
		else if (words[0] == "drag")
			Find<MapController>(1).OnDrag(new PointerEventData { delta = new Vector2(float.Parse(words[1], CultureInfo.InvariantCulture), float.Parse(words[2], CultureInfo.InvariantCulture)) });
		else
		{
			var call = words[0].Split('.');
			var target = call[0].Split('#');
			// The type is found by its short name in the game's assembly and the instance by a
			// 1-based index, so CityInfoController#3.OnButtonClick clicks the third active city.
			var type = typeof(GameInstaller).Assembly.GetTypes().First(t => t.Name == target[0]);
			var component = UnityEngine.Object.FindObjectsOfType(type)[target.Length > 1 ? int.Parse(target[1]) - 1 : 0];
			var method = type.GetMethod(call[1]);
			// Each parameter takes the next word, converted with the invariant culture, so one
			// argument can't hold a space; too few words throw.
			var args = method.GetParameters().Select((p, i) => Convert.ChangeType(words[i + 1], p.ParameterType, CultureInfo.InvariantCulture)).ToArray();
			method.Invoke(component, args);
		}
		PlayerLoop.Step(FRAME);
	}

	public static T Find<T>(int n) => UnityEngine.Object.FindObjectsOfType(typeof(T)).Cast<T>().ElementAt(n - 1);

	// The active screen and its visible texts; an active mark with nothing in it shows as <name>, a sprite as [name].
	public static string Describe()
	{
		var lines = new List<string>();
		foreach (var screen in UnityEngine.Object.FindObjectsOfType(typeof(AbstractScreen)).Cast<Component>())
		{
			var parts = new List<string>();
			Visible(screen.transform, parts);
			lines.Add(screen.GetType().Name + ": " + string.Join(" | ", parts));
		}
		var popup = UnityEngine.Object.FindObjectsOfType(typeof(PopupController)).Cast<PopupController>().FirstOrDefault();
		if (popup != null) lines.Add("Popup: " + popup.Message.text);
		return string.Join("\n", lines);
	}

	static void Visible(Transform node, List<string> parts)
	{
		if (!node.gameObject.activeSelf) return;
		var text = node.GetComponent<Text>();
		var image = node.GetComponent<Image>();
		// Fully transparent or empty texts are left out, so ResultLine values appear only once
		// their fade begins.
		if (text != null && text.color.a > 0 && text.text != "") parts.Add(text.text);
		if (image != null && image.sprite != null) parts.Add("[" + image.sprite.name + "]");
		// Leaves without a Behaviour are the bare objects that Make creates for GameObject fields,
		// and they show as, e.g., <CurrentMark>.
		if (node.childCount == 0 && node.GetComponent<Behaviour>() == null) parts.Add("<" + node.gameObject.name + ">");
		foreach (Transform child in node) Visible(child, parts);
	}
}
