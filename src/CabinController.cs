using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The driver's cab of one train: the throttle and brake lever, the speed, the distance to the next
/// platform and the passengers on board.
/// </summary>
public class CabinController : MonoBehaviour
{
    public Text Speed;
    public Text Distance;
    public Text Passengers;

    private TrainInfo _info;
    private TrainController _train;

    public int Lever { get; private set; }

    public void Init(TrainInfo info, TrainController train)
    {
        _info = info;
        _train = train;
        Lever = 0;
    }

    public void ButtonThrottle()
    {
        Lever = 1;
    }

    public void ButtonBrake()
    {
        Lever = -1;
    }

    private void Update()
    {
        Speed.text = (int)(_train.GetCurrentSpeed() * 3.6f) + " km/h";
        Distance.text = (int)_train.DistanceToPlatform + " m";
        Passengers.text = _train.PassengersOnBoard + "/" + _info.GetMaxPassengersCount();
    }
}
