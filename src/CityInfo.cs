using System.Linq;
using UnityEngine;

public class CitiesCollection
{
    public CityInfo[] Cities;

    public static CitiesCollection Load()
    {
        return JsonUtility.FromJson<CitiesCollection>(Resources.Load<TextAsset>("Cities").text);
    }

    public CityInfo GetCityForId(string title)
    {
        return Cities.FirstOrDefault(city => city.Title == title);
    }
}

/// <summary>
/// A city on the line. ConnectedWith[0] is the neighbour toward earlier cities and [1] the one toward later
/// cities; a city at an end of the line has its one neighbour alone. Position is in halves of the map's size.
/// </summary>
public class CityInfo
{
    public string Title;
    public string[] ConnectedWith;
    public int Passengers;
    public int StationsAtWay;
    public Vector2 Position;
}
