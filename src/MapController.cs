/*
 * Builds a pannable map of city views from the injected city collection and keeps its Content
 * inside a computed area. Init restarts a coroutine that waits one frame, destroys the earlier
 * views, resolves one CityInfoController per city through the container and records how far their
 * world positions spread from Content in _visibleArea, padded by EdgeOffset. Both dragging and
 * CenterAtCity pass their target through GetCorrectedPosition, and when AffectX is false the
 * horizontal position is pinned to zero. Clicks on city views come back through OnCityChoosed or
 * OnLockedChoosed into SelectCity, which updates every view and the player's selected city.
 */
using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using Zenject;

public class MapController : MonoBehaviour, IDragHandler
{
    public RectTransform Content;
    public Transform WaysParent;
    public bool AffectX;

    private RectTransform _mapRectTransform;

    [Inject]
    private DiContainer _container;
    [Inject]
    private CitiesCollection _collection;
    [Inject]
    private PlayerData _player;

    /// <summary>
    /// Filled in collection order by GenerateItems and emptied by Clear; every lookup here is a
    /// linear search that returns the first match.
    /// </summary>
    private readonly List<CityInfoController> _cityContollers = new List<CityInfoController>();

    private CityInfo _selectedCity;
    private CityInfoController _currentCity;
    /// <summary>
    /// Minimum and maximum world-space offsets of the city views from Content, widened by
    /// EdgeOffset; GetCorrectedPosition clamps against it.
    /// </summary>
    private Rect _visibleArea;

    /// <summary>
    /// Fraction of the scaled map size added beyond the outermost cities. With width 1000, height
    /// 800, scale 1 and 0.5, xMin drops by 500, xMax and yMax grow by 500 and 400, and yMin drops
    /// by 1000 because the bottom uses 2.5 times the offset.
    /// </summary>
    public float EdgeOffset = 0.5f;

    public void Init()
    {
        if (_mapRectTransform == null)
        {
            _mapRectTransform = GetComponent<RectTransform>();
        }

        // A second Init before generation finishes would otherwise leave two coroutines adding
        // views to the same list.
        StopAllCoroutines();
        StartCoroutine(GenerateItems());
    }

    public CityInfoController CenterAtCity(CityInfo city)
    {
        if (city == null)
        {
            return null;
        }

        for (int i = 0; i < _cityContollers.Count; i++)
        {
            if (city.Equals(_cityContollers[i].GetCityInfo()))
            {
                var rect = _cityContollers[i].GetComponent<RectTransform>();
                // Negating the city's local position and adding half the map size gives the
                // Content offset that brings that city to the map's centre; a city at (200, -300)
                // on a 1000x800 map gives (300, 700).
                var finalPos = new Vector2(-rect.localPosition.x, -rect.localPosition.y) + _mapRectTransform.rect.size / 2;
                if (!AffectX)
                {
                    finalPos.x = 0;
                }

                // The target is clamped in world units, as _visibleArea is, before tweening, so the
                // one-second move never ends outside the allowed area.
                var scale = _mapRectTransform.lossyScale.x;
                Content.DOLocalMove(GetCorrectedPosition(finalPos * scale) / scale, 1f).Play();

                return _cityContollers[i];
            }
        }

        return null;
    }

    private CityInfoController GetCityInfoController(CityInfo city)
    {
        for (int i = 0; i < _cityContollers.Count; i++)
        {
            if (city.Equals(_cityContollers[i].GetCityInfo()))
            {
                return _cityContollers[i];
            }
        }
        return null;
    }

    public void SelectCity(CityInfo city)
    {
        if (city == null)
        {
            return;
        }

        // Only views whose info Equals the city get Select(true); the style pass runs afterwards,
        // once every view's flag is set.
        for (int i = 0; i < _cityContollers.Count; i++)
        {            
            _cityContollers[i].Select(city.Equals(_cityContollers[i].GetCityInfo()));            
        }        

        for (int i = 0; i < _cityContollers.Count; i++)
        {
            _cityContollers[i].CheckButtonStyle();
        }
        

        _player.SetSelectedCity(city);

        _selectedCity = city;
    }

    public CityInfo GetSelectedCity()
    {
        return _selectedCity;
    }

    public void OnDrag(PointerEventData eventData)
    {
        if (eventData == null)
        {
            return;
        }

        // The pointer delta is added straight to the world position; passing it as a Vector2 sets
        // z to 0 when the result is assigned back.
        var finalPos = Content.position;
        if (AffectX)
        {
            finalPos.x += eventData.delta.x;
        }
        finalPos.y += eventData.delta.y;
        Content.position = GetCorrectedPosition(finalPos);

    }

    private Vector2 GetCorrectedPosition(Vector2 currentPosition)
    {       
        // If the padded area's left edge, shifted by the position, lies right of the map's scaled
        // left edge, the position is pulled back until they meet. With map xMin -500, scale 1 and
        // area xMin -900, x = 450 gives -450 > -500, so x becomes 400. The max checks run after
        // the min checks, so they win when the area is narrower than the map; both axes use
        // lossyScale.x.
        if (_visibleArea.xMin + currentPosition.x > _mapRectTransform.rect.xMin * _mapRectTransform.lossyScale.x)
        {
            currentPosition.x = _mapRectTransform.rect.xMin * _mapRectTransform.lossyScale.x - _visibleArea.xMin;
        }

        if (_visibleArea.xMax + currentPosition.x < _mapRectTransform.rect.xMax * _mapRectTransform.lossyScale.x)
        {
            currentPosition.x = _mapRectTransform.rect.xMax * _mapRectTransform.lossyScale.x - _visibleArea.xMax;
        }
        
        if (_visibleArea.yMin + currentPosition.y > _mapRectTransform.rect.yMin * _mapRectTransform.lossyScale.x)
        {
            currentPosition.y = _mapRectTransform.rect.yMin * _mapRectTransform.lossyScale.x - _visibleArea.yMin;
        }

        if (_visibleArea.yMax + currentPosition.y < _mapRectTransform.rect.yMax * _mapRectTransform.lossyScale.x)
        {
            currentPosition.y = _mapRectTransform.rect.yMax * _mapRectTransform.lossyScale.x - _visibleArea.yMax;
        }
        if (!AffectX)
        {
            currentPosition.x = 0;
        }
        return currentPosition;
    }

    private IEnumerator GenerateItems()
    {
        // Generation starts on the frame after Init.
        yield return null;
        Clear();

        var currentCity = _player.GetCurrentCity();

        // The first city sets all four bounds; each later city widens them.
        _visibleArea = new Rect(0, 0, 0, 0);
        for (int i = 0; i < _collection.Cities.Length; i++)
        {
            var cityItemView = _container.Resolve<CityInfoController>();
            cityItemView.transform.SetParent(Content);

            cityItemView.Init(_collection.Cities[i], OnCityChoosed, OnLockedChoosed, currentCity, _mapRectTransform.rect.size / 2);

            // Measured after Init has positioned the view, in world units, the same units OnDrag
            // works in.
            var diff = (Vector2)(cityItemView.transform.position - Content.position);
            if (diff.x < _visibleArea.xMin || i == 0)
            {
                _visibleArea.xMin = diff.x;
            }

            if (diff.x > _visibleArea.xMax || i == 0)
            {
                _visibleArea.xMax = diff.x;
            }

            if (diff.y < _visibleArea.yMin || i == 0)
            {
                _visibleArea.yMin = diff.y;
            }

            if (diff.y > _visibleArea.yMax || i == 0)
            {
                _visibleArea.yMax = diff.y;
            }

            _cityContollers.Add(cityItemView);
        }

        // Pads the raw spread of city positions so the map can be panned past the outermost
        // cities.
        _visibleArea.xMax = _visibleArea.xMax + _mapRectTransform.rect.width * _mapRectTransform.lossyScale.x * EdgeOffset;
        _visibleArea.yMax = _visibleArea.yMax + _mapRectTransform.rect.height * _mapRectTransform.lossyScale.x * EdgeOffset;
        _visibleArea.xMin = _visibleArea.xMin - _mapRectTransform.rect.width * _mapRectTransform.lossyScale.x * EdgeOffset;
        _visibleArea.yMin = _visibleArea.yMin - _mapRectTransform.rect.height * _mapRectTransform.lossyScale.x * EdgeOffset*2.5f;

        // OnCityChoosed and OnLockedChoosed compare against this controller, so clicks depend on
        // generation having finished.
        _currentCity = GetCityInfoController(currentCity);

        var city = _player.GetSelectedCity();

        // A null saved selection leaves Content where it is.
        CenterAtCity(city);        
        
        // The first connected city is selected, then replaced by the saved selection only if its
        // Title is among the connections: with ConnectedWith ["B", "C"], a saved "C" stays
        // selected and a saved "D" gives "B".
        if (currentCity.ConnectedWith != null && currentCity.ConnectedWith.Length > 0)
        {
            SelectCity(_collection.GetCityForId(currentCity.ConnectedWith[0]));
            if (city != null)
            {
                for (int i = 0; i < currentCity.ConnectedWith.Length; i++)
                {
                    if (currentCity.ConnectedWith[i].Equals(city.Title))
                    {
                        SelectCity(city);
                    }
                }
            }
        }

        // Runs after every controller exists so each connection title can be resolved.
        GenerateWays();
    }

    private void GenerateWays()
    {
        for (int i = 0; i < _cityContollers.Count; i++)
        {
            var connectedCitiesIds = _cityContollers[i].GetConnectedCities();
            var connectedControllers = new List<CityInfoController>();

            for (int j = 0; j < connectedCitiesIds.Length; j++)
            {
                // A title with no matching view adds a null entry to the array.
                connectedControllers.Add(GetControllerByCityTitle(connectedCitiesIds[j]));
            }

            _cityContollers[i].GenerateWays(WaysParent, connectedControllers.ToArray());
        }
    }

    private CityInfoController GetControllerByCityTitle(string cityTitle)
    {
        for (int i = 0; i < _cityContollers.Count; i++)
        {
            if (_cityContollers[i].GetCityInfo().Title.Equals(cityTitle))
            {
                return _cityContollers[i];
            }
        }
        return null;
    }

    private void Clear()
    {
        var children = new List<GameObject>();
        foreach (Transform child in Content)
        {
            // WaysParent survives so route objects keep their parent; every other child is
            // destroyed.
            if (child != WaysParent)
            {
                children.Add(child.gameObject);
            }           
        }

        children.ForEach(child => Destroy(child));

        _cityContollers.Clear();       
    }

    private void OnCityChoosed(CityInfoController controller)
    {
        // Clicking the city the player is already in does nothing.
        if (!controller.GetCityInfo().Title.Equals(_currentCity.GetCityInfo().Title))
        {
            SelectCity(controller.GetCityInfo());
        }
    }

    /// <summary>
    /// A locked city later in the collection than the current one picks ConnectedWith[1], or [0]
    /// when it is the only one; otherwise [0]. A title that is not found counts as index 0.
    /// </summary>
    private void OnLockedChoosed(CityInfoController controller)
    {
        int locked = 0;
        int current = 0;

        for (int i = 0; i < _collection.Cities.Length; i++)
        {
            if (controller.GetCityInfo().Title.Equals(_collection.Cities[i].Title))
            {
                locked = i;
            }
            if (_currentCity.GetCityInfo().Title.Equals(_collection.Cities[i].Title))
            {
                current = i;
            }
        }

        if (locked > current)
        {
            OnCityChoosed(GetControllerByCityTitle(_currentCity.GetCityInfo().ConnectedWith[Mathf.Min(1, _currentCity.GetCityInfo().ConnectedWith.Length - 1)]));
        }
        else
        {
            OnCityChoosed(GetControllerByCityTitle(_currentCity.GetCityInfo().ConnectedWith[0]));
        }
    }
}
