/*
 * Fills the Zenject container. One DataManager serves both as IDataManager and inside PlayerData;
 * the loaded trains, the cities and the settings are shared instances; and the scene controllers
 * come from its public fields. Cabins are bound under their object names, and each requested
 * TrainInfoController or CityInfoController comes from a new copy of its prefab.
 */
using Dordevel.UI;
using Zenject;

/// <summary>
/// The start: creates and binds the game's classes and the scene's objects.
/// </summary>
public class GameInstaller : MonoInstaller
{
    public ScreensController Screens;
    public PopupController Popup;
    public TrainController Train;
    public WorldController World;
    public CabinController[] Cabins;
    public TrainInfoController TrainInfoPrefab;
    public CityInfoController CityInfoPrefab;

    public override void InstallBindings()
    {
        var data = new DataManager();
        var trains = TrainCollection.Load();
        var cities = CitiesCollection.Load();
        Container.BindInstance<IDataManager>(data);
        Container.BindInstance(trains);
        Container.BindInstance(cities);
        // Creating PlayerData adds one to the stored launch count.
        Container.BindInstance(new PlayerData(data, trains, cities));
        Container.BindInstance(new StaticData());
        Container.BindInstance(Screens);
        Container.BindInstance(Popup);
        Container.BindInstance(Train);
        Container.BindInstance(World);

        // Each cabin is named after its train's title.
        foreach (var cabin in Cabins)
        {
            Container.BindInstance(cabin).WithId(cabin.name);
        }

        Container.Bind<TrainInfoController>().FromComponentInNewPrefab(TrainInfoPrefab);
        Container.Bind<CityInfoController>().FromComponentInNewPrefab(CityInfoPrefab);
    }
}
