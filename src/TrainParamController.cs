/*
 * One upgradeable train parameter row. Init stores the parameter, hides the upgrade button at max
 * level and judges affordability from the coin count it is given; OnClick reuses those flags,
 * charges the stored coin balance and raises the level, then calls onPlus so the caller can
 * refresh.
 */
using UnityEngine;
using UnityEngine.UI;
using Dordevel;
using Zenject;

public class TrainParamController : MonoBehaviour
{
    public Text Label;
    public Text Value;
    public Text Price;
    public Text BonusText;

    public Image ValueBar;

    public GameObject UpgradeButton;

    private System.Action _onPlus;
    private bool _hasMoney;
    private bool _canUpgradeByVideo;
    private bool _reachMaxLevel;
    private TrainInfo.Param _param;

    [Inject]
    private PopupController _popup;
    [Inject]
    private IDataManager _playerData;

    public void Init(TrainInfo.Param param, int coins, System.Action onPlus)
    {
        // A null onPlus keeps the callback from an earlier Init.
        if (onPlus != null)
        {
            _onPlus = onPlus;
        }
        
        _param = param;

        var price = param.GetPrice();

        _reachMaxLevel = param.Value >= param.MaxValue;
        UpgradeButton.SetActive(!_reachMaxLevel);

        _hasMoney = coins >= price;

        Label.text = LocalizeText.FirstLetterToUpper(Localizator.s(param.Id.ToString().ToLower()));

        Value.gameObject.SetActive(false);
            
        // Float division because of 1f. With base 1, max 5, value 3 and no bonus the bar is (3 - 1
        // + 1) / (5 - 1 + 1) = 0.6; at the base value it shows 1/5, not empty.
        ValueBar.fillAmount = (param.Value + param.Bonus - param.BaseValue+1f)/(param.MaxValue - param.BaseValue+1);

        Price.text = price.ToString();
    }

    public TrainInfo.Param GetParam()
    {
        return _param;
    }

    public void OnClick()
    {
        if (_reachMaxLevel)
        {
            return;
        }

        if (_hasMoney)
        {
            // The price is read before AddLevel, so the charge is for the level being bought.
            _playerData.SetInt(Data.Params.Coins, _playerData.GetInt(Data.Params.Coins) - _param.GetPrice());
            _param.AddLevel();

            if (_onPlus != null)
            {
                _onPlus.Invoke();
            }
        }
        else
        {
            _popup.Show(Localizator.s("not_enough_money"));
        }       
    }
}
