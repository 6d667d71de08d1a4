/*
 * Main menu. Start goes to the map screen, More Games opens a link from static data, and Back
 * quits the application.
 */
using UnityEngine;

namespace Dordevel.UI
{
	public class MainMenuScreen : AbstractScreen
	{
		static bool _isFirstLaunch = true;

		public GameObject SeeAlsoBlock;

		[Zenject.Inject] PopupController _popup;

		public void ButtonStart()
		{
			_controller.GoToScreen<MapScreen>(this);

			if (_isFirstLaunch)
			{
				_isFirstLaunch = false;
			}
		}

		public void ButtonMoreGames()
		{
			// Nothing happens when the static data has no such link.
			if (_staticData.HasKey("MoreGamesLink_GooglePlay"))
			{
				Debug.Log("Opening " + _staticData.Get("MoreGamesLink_GooglePlay").ToString());
				Application.OpenURL(_staticData.Get("MoreGamesLink_GooglePlay").ToString());
			}
		}

		protected override void OnBackPressed()
		{
			Application.Quit();
		}
	}
}
