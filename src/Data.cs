/*
 * Keeps the coin and experience counts in PlayerPrefs under the enum member's name, and reads
 * fixed settings from a text resource. DataManager.SetInt writes the value and then calls each
 * registered callback with the name and the new value, even if the value did not change; a count
 * never written reads as 0.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class Data
{
    public enum Params
    {
        Coins,
        Experience
    }
}

public interface IDataManager
{
    int GetInt(Data.Params param);
    void SetInt(Data.Params param, int value);
    void AddOnParamChangedCallback(Action<string, object> callback);
}

public class DataManager : IDataManager
{
    private event Action<string, object> _onParamChanged;

    public int GetInt(Data.Params param)
    {
        return PlayerPrefs.GetInt(param.ToString());
    }

    public void SetInt(Data.Params param, int value)
    {
        PlayerPrefs.SetInt(param.ToString(), value);
        _onParamChanged?.Invoke(param.ToString(), value);
    }

    public void AddOnParamChangedCallback(Action<string, object> callback)
    {
        _onParamChanged += callback;
    }
}

/// <summary>
/// Fixed settings, read from Resources/StaticData as key=value lines.
/// </summary>
public class StaticData
{
    /// <summary>
    /// Each line is split at its first '=', so a value may contain '='; lines without one are
    /// dropped, and a repeated key throws.
    /// </summary>
    private readonly Dictionary<string, string> _values = Resources.Load<TextAsset>("StaticData").text.Split('\n')
        .Select(line => line.Split('=', 2)).Where(pair => pair.Length == 2).ToDictionary(pair => pair[0].Trim(), pair => pair[1].Trim());

    public bool HasKey(string key)
    {
        return _values.ContainsKey(key);
    }

    public object Get(string key)
    {
        return _values[key];
    }
}
