using System;
using UnityEngine;
using Zenject;

/// <summary>
/// Drives the player's train from station to station. The speed follows the cabin's lever within the
/// train's params; a stop within a platform boards that station's passengers, running past it misses it.
/// </summary>
public class TrainController : MonoBehaviour
{
    public const float STATION_DISTANCE = 200f;

    public RivalTrain Rival;
    public AudioSource EngineSound;

    public event Action<int, int, int> BetweenStations;

    [Inject]
    private IDataManager _playerData;

    private TrainInfo _train;
    private CabinController _cabin;
    private CityInfo _city;
    private Action<GameResult> _onFinished;
    private Action<string> _onMessage;
    private float _speed;
    private float _position;
    private int _stationsArrived;
    private int _stationsStopped;
    private bool _running;

    public class GameResult
    {
        public int PassengersLoaded;
        public int StationsPassed;
        public int Reward;
    }

    public int PassengersOnBoard { get; private set; }

    public float DistanceToPlatform
    {
        get { return (_stationsArrived + 1) * STATION_DISTANCE - _position; }
    }

    public void Init(TrainInfo train, CabinController cabin, CityInfo city, Action<GameResult> onFinished, Action<string> onMessage)
    {
        _train = train;
        _cabin = cabin;
        _city = city;
        _onFinished = onFinished;
        _onMessage = onMessage;
        _speed = 0;
        _position = 0;
        _stationsArrived = 0;
        _stationsStopped = 1;
        PassengersOnBoard = 0;
        _running = true;

        EngineSound.Play();
        Rival.Init();
        Rival.Subscribe();
    }

    public void StopAllSounds()
    {
        EngineSound.Stop();
    }

    public float GetCurrentSpeed()
    {
        return _speed;
    }

    public float GetMaxSpeedRelative()
    {
        return 10 + 5 * GetParam(TrainInfo.ParamType.Engine);
    }

    private float GetParam(TrainInfo.ParamType type)
    {
        var param = _train.GetParam(type);
        return param.Value + param.Bonus;
    }

    /// <summary>
    /// Each Engine level gives 2 m/s² and 5 m/s of top speed, each Brakes level 3 m/s² of braking, and each
    /// Stop level 5 m of platform either side of a station.
    /// </summary>
    private void Update()
    {
        if (!_running)
        {
            return;
        }

        var change = _cabin.Lever > 0 ? 2 * GetParam(TrainInfo.ParamType.Engine) : _cabin.Lever < 0 ? -3 * GetParam(TrainInfo.ParamType.Brakes) : 0;
        _speed = Mathf.Clamp(_speed + change * Time.deltaTime, 0, GetMaxSpeedRelative());
        _position += _speed * Time.deltaTime;

        var platform = 5 * GetParam(TrainInfo.ParamType.Stop);
        if (_speed <= 0 && Math.Abs(DistanceToPlatform) <= platform)
        {
            ArriveAtStation(true);
        }
        else if (DistanceToPlatform < -platform)
        {
            ArriveAtStation(false);
        }
    }

    private void ArriveAtStation(bool stopped)
    {
        _stationsArrived++;
        if (stopped)
        {
            _stationsStopped++;
            var boarded = Mathf.Min(_city.Passengers / _city.StationsAtWay, _train.GetMaxPassengersCount() - PassengersOnBoard);
            PassengersOnBoard += boarded;
            _onMessage("+" + boarded);
        }

        BetweenStations?.Invoke(_stationsArrived, _stationsStopped, _city.StationsAtWay);

        if (_stationsArrived == _city.StationsAtWay)
        {
            Finish();
        }
    }

    /// <summary>
    /// The reward is 2 coins a passenger and 10 a station served.
    /// </summary>
    private void Finish()
    {
        _running = false;
        Rival.UnSubscribe();

        var served = _stationsStopped - 1;
        var result = new GameResult { PassengersLoaded = PassengersOnBoard, StationsPassed = served, Reward = 2 * PassengersOnBoard + 10 * served };
        _playerData.SetInt(Data.Params.Coins, _playerData.GetInt(Data.Params.Coins) + result.Reward);
        _onFinished(result);
    }
}
