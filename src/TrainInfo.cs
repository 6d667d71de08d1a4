/*
 * Loads the trains from JSON and gives each param a PlayerPrefs key made of the train title and
 * param type, so bought levels persist per train. A param's level is its base plus the stored
 * count of bought levels. Ownership is a stored flag, while a video unlock lives only in memory.
 * Load must run before any Value is read, because it fills the keys that Value reads.
 */
using UnityEngine;

public class TrainCollection
{
    public TrainInfo[] Trains;

    public static TrainCollection Load()
    {
        var collection = JsonUtility.FromJson<TrainCollection>(Resources.Load<TextAsset>("Trains").text);
        foreach (var train in collection.Trains)
        {
            for (var i = 0; i < train.Params.Length; i++)
            {
                // Params must be listed in ParamType order: for a train titled A, the first param
                // is Engine, with key A.Engine.
                train.Params[i].Id = (TrainInfo.ParamType)i;
                train.Params[i].Key = train.Title + "." + train.Params[i].Id;
            }
        }
        return collection;
    }
}

/// <summary>
/// A train from Resources/Trains. Ownership and param levels are kept in PlayerPrefs; an unlock by video
/// lasts for the next trip only.
/// </summary>
public class TrainInfo
{
    public enum ParamType
    {
        Engine,
        Stop,
        Brakes,
        WagonsRegular,
        WagonsMedium,
        WagonsBig
    }

    public class Param
    {
        public ParamType Id;
        public int BaseValue;
        public int MaxValue;
        public int Price;
        public int Bonus;
        internal string Key;

        public int Value
        {
            get { return BaseValue + PlayerPrefs.GetInt(Key); }
        }

        /// <summary>
        /// The next level costs Price times that level's number above the base.
        /// </summary>
        public int GetPrice()
        {
            // E.g. Price 100 with two levels bought: Value is the base plus 2, so the next level
            // costs 100 × 3 = 300.
            return Price * (Value - BaseValue + 1);
        }

        public void AddLevel()
        {
            PlayerPrefs.SetInt(Key, PlayerPrefs.GetInt(Key) + 1);
        }
    }

    public string Title;
    public int PriceInCoins;
    public bool OwnedAtStart;
    public bool CanUnlockByVideo;
    public Param[] Params;
    public int[] WagonCapacities;

    public bool IsUnlockedByVideo { get; set; }

    public Sprite Logo
    {
        get { return Resources.Load<Sprite>("Trains/" + Title); }
    }

    public bool IsUnlocked
    {
        get { return OwnedAtStart || PlayerPrefs.GetInt(Title + ".Owned") == 1 || IsUnlockedByVideo; }
    }

    public void Unlock()
    {
        PlayerPrefs.SetInt(Title + ".Owned", 1);
    }

    public void UnlockByVideo()
    {
        IsUnlockedByVideo = true;
    }

    public bool CanChooseByVideo()
    {
        return !IsUnlocked && CanUnlockByVideo;
    }

    public void ClearBonus()
    {
        foreach (var param in Params)
        {
            param.Bonus = 0;
        }
    }

    public Param GetParam(ParamType type)
    {
        return Params[(int)type];
    }

    public int GetMaxPassengersCount()
    {
        // Needs three capacities; e.g. 2, 1 and 0 wagons with capacities 20, 40 and 60 hold 40 +
        // 40 = 80 passengers.
        return GetParam(ParamType.WagonsRegular).Value * WagonCapacities[0]
            + GetParam(ParamType.WagonsMedium).Value * WagonCapacities[1]
            + GetParam(ParamType.WagonsBig).Value * WagonCapacities[2];
    }
}
