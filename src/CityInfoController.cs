/*
 * Shows one city on the map and routes its clicks: Init places it, marks it as current or locked
 * and clears its selection, and OnButtonClick calls the locked or the normal callback according to
 * that state. A city is open when it is the current one or is named in the current city's
 * ConnectedWith. Select only stores the choice; CheckButtonStyle must follow for the mark to show
 * it. Routes from GenerateWays hang under the parent passed in but are destroyed with this city.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One city on the map: the current city, a neighbour that can be selected, or a locked city.
/// </summary>
public class CityInfoController : MonoBehaviour
{
    public Text Title;
    public GameObject CurrentMark;
    public GameObject LockIcon;
    public GameObject SelectedMark;

    private CityInfo _info;
    private bool _selected;
    private bool _locked;
    private Action<CityInfoController> _onChoosed;
    private Action<CityInfoController> _onLockedChoosed;
    private readonly List<GameObject> _ways = new List<GameObject>();

    public void Init(CityInfo info, Action<CityInfoController> onChoosed, Action<CityInfoController> onLockedChoosed, CityInfo currentCity, Vector2 halfMapSize)
    {
        _info = info;
        _onChoosed = onChoosed;
        _onLockedChoosed = onLockedChoosed;
        _locked = info != currentCity && Array.IndexOf(currentCity.ConnectedWith, info.Title) < 0;

        // Position is scaled by half the map: (0.5, -1) on a 1000 by 800 map gives (250, -400).
        transform.localPosition = new Vector3(info.Position.x * halfMapSize.x, info.Position.y * halfMapSize.y, 0);
        Title.text = info.Title;
        CurrentMark.SetActive(info == currentCity);
        LockIcon.SetActive(_locked);
        Select(false);
        CheckButtonStyle();
    }

    public CityInfo GetCityInfo()
    {
        return _info;
    }

    public string[] GetConnectedCities()
    {
        return _info.ConnectedWith;
    }

    public void Select(bool selected)
    {
        _selected = selected;
    }

    public void CheckButtonStyle()
    {
        SelectedMark.SetActive(_selected);
    }

    public void OnButtonClick()
    {
        if (_locked)
        {
            _onLockedChoosed(this);
        }
        else
        {
            _onChoosed(this);
        }
    }

    /// <summary>
    /// One route to each connected city, placed halfway between the two.
    /// </summary>
    public void GenerateWays(Transform parent, CityInfoController[] connected)
    {
        foreach (var city in connected)
        {
            if (city == null)
            {
                continue;
            }
            var way = new GameObject(_info.Title + "-" + city._info.Title);
            way.AddComponent<Image>();
            way.transform.SetParent(parent);
            // This is the world-space midpoint of the two cities, so Init must already have placed
            // both.
            way.transform.position = (transform.position + city.transform.position) / 2;
            _ways.Add(way);
        }
    }

    private void OnDestroy()
    {
        _ways.ForEach(Destroy);
    }
}
