using System.Linq;
using UnityEngine;

/// <summary>
/// The player's progress in PlayerPrefs: the current train and city, the selected city and the launch count.
/// </summary>
public class PlayerData
{
    private readonly IDataManager _data;
    private readonly TrainCollection _trains;
    private readonly CitiesCollection _cities;

    public PlayerData(IDataManager data, TrainCollection trains, CitiesCollection cities)
    {
        _data = data;
        _trains = trains;
        _cities = cities;
        PlayerPrefs.SetInt("Launches", PlayerPrefs.GetInt("Launches") + 1);
    }

    public bool IsFirstSession()
    {
        return PlayerPrefs.GetInt("Launches") == 1;
    }

    public TrainInfo GetCurrentTrain()
    {
        var title = PlayerPrefs.GetString("CurrentTrain", null);
        return _trains.Trains.FirstOrDefault(train => train.Title == title) ?? _trains.Trains.First(train => train.OwnedAtStart);
    }

    public void SetCurrentTrain(TrainInfo train)
    {
        PlayerPrefs.SetString("CurrentTrain", train.Title);
    }

    public CityInfo GetCurrentCity()
    {
        return _cities.GetCityForId(PlayerPrefs.GetString("CurrentCity", null)) ?? _cities.Cities[0];
    }

    public void SetCurrentCity(CityInfo city)
    {
        PlayerPrefs.SetString("CurrentCity", city.Title);
    }

    public CityInfo GetSelectedCity()
    {
        return _cities.GetCityForId(PlayerPrefs.GetString("SelectedCity", null));
    }

    public void SetSelectedCity(CityInfo city)
    {
        PlayerPrefs.SetString("SelectedCity", city.Title);
    }

    /// <summary>
    /// Up to 50 for the share of the city's passengers carried and up to 50 for the share of its stations
    /// served. Example: 30 of 60 passengers and 4 of 4 stations give 25 + 50 = 75.
    /// </summary>
    public int AddExperience(int cityPassengers, int stationsAtWay, int passengersLoaded, int stationsPassed)
    {
        var gained = 50 * passengersLoaded / cityPassengers + 50 * stationsPassed / stationsAtWay;
        _data.SetInt(Data.Params.Experience, _data.GetInt(Data.Params.Experience) + gained);
        return gained;
    }

    public void ClearUnlockedByVideoTrains()
    {
        foreach (var train in _trains.Trains)
        {
            train.IsUnlockedByVideo = false;
        }
    }

    public void CheckAndResetCurrentPlayer()
    {
        if (!GetCurrentTrain().IsUnlocked)
        {
            SetCurrentTrain(_trains.Trains.First(train => train.IsUnlocked));
        }
    }
}
