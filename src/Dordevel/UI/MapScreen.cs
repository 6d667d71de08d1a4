/*
 * Showing the map screen also initialises its map; its buttons open the train choice or train info
 * screen, and going back returns to the main menu.
 */
namespace Dordevel.UI
{
	public class MapScreen : AbstractScreen
	{
		public MapController Map;

		public override void Show(object[] args)
		{
			base.Show(args);
			Map.Init();
		}

		public void ButtonTrains()
		{
			_controller.GoToScreen<ChooseTrainScreen>(this);
		}

		public void ButtonTravel()
		{
			_controller.GoToScreen<TrainInfoScreen>(this);
		}

		public void ButtonBack()
		{
			OnBackPressed();
		}

		protected override void OnBackPressed()
		{
			_controller.GoToScreen<MainMenuScreen>(this);
		}
	}
}
