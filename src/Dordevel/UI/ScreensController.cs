/*
 * Start hides every screen and opens the main menu; GoToScreen hides the screen it is given, if
 * any, and shows the first screen of type T in Screens.
 */
using System.Linq;
using UnityEngine;

namespace Dordevel.UI
{
	public class ScreensController : MonoBehaviour
	{
		public AbstractScreen[] Screens;

		void Start()
		{
			foreach (var screen in Screens)
				screen.gameObject.SetActive(false);
			GoToScreen<MainMenuScreen>(null);
		}

		// Without args the screen's Show gets null.
		public void GoToScreen<T>(AbstractScreen from, params object[] args) where T : AbstractScreen
		{
			if (from != null)
				from.Hide();
			Screens.OfType<T>().First().Show(args.Length == 0 ? null : args);
		}
	}
}
