/*
 * Fills a train card from a TrainInfo and handles buying or picking that train. The price label
 * shows while the train is locked, the video lock while a video unlock is possible and an ad is
 * loaded, and the coin lock only while locked and the video lock is hidden. A click picks an
 * unlocked train at once; a locked one is unlocked by a completed video or by paying coins, and
 * only then is the callback told.
 */
using UnityEngine;
using UnityEngine.UI;
using Zenject;

public class TrainInfoController : MonoBehaviour
{
    public Text Engine;
    public Text Stop;
    public Text Brake;
    public Text Wagon;
    public Text Price;
    public Text Capacity;

    public Image TrainLogo;

    public GameObject LockIconMoney;
    public GameObject PriceLabel;
    public GameObject MarkIcon;
    public GameObject VideoLock;

    private TrainInfo _info;

    [Inject]
    private PopupController _popup;
    [Inject]
    private IDataManager _playerData;
    [Inject]
    private PlayerData _player;

    private System.Action<TrainInfo> _onChoosed;

    public void Init(TrainInfo info, System.Action<TrainInfo> onChoosed)
    {
        // A null info keeps the train from an earlier Init.
        if (info != null)
        {
            _info = info;
        }
        _info.ClearBonus();
        _onChoosed = onChoosed;

        var unlocked = _info.IsUnlocked;

        PriceLabel.SetActive(!unlocked);

        Debug.Log(_info.CanChooseByVideo() + "/" + AdsWrapper.Instance.IsRewardedVideoLoaded);
        VideoLock.SetActive(_info.CanChooseByVideo() && AdsWrapper.Instance.IsRewardedVideoLoaded);

        // Reads VideoLock's state, so it must follow the line that sets it.
        LockIconMoney.SetActive(!unlocked && !VideoLock.activeSelf);

        Price.text = _info.PriceInCoins.ToString();
        Engine.text = _info.GetParam(TrainInfo.ParamType.Engine).Value.ToString();
        Stop.text = _info.GetParam(TrainInfo.ParamType.Stop).Value.ToString();
        Brake.text = _info.GetParam(TrainInfo.ParamType.Brakes).Value.ToString();

        // Three wagon counts joined by "+", the second and third in rich-text colour tags, so 2, 1
        // and 0 display as 2+1+0 with the last two coloured.
        Wagon.text = string.Format("{0}+<color=#00ff00>{1}</color>+<color=#ff00ff>{2}</color>", _info.GetParam(TrainInfo.ParamType.WagonsRegular).Value, _info.GetParam(TrainInfo.ParamType.WagonsMedium).Value, _info.GetParam(TrainInfo.ParamType.WagonsBig).Value);

        Capacity.text = _info.GetMaxPassengersCount().ToString();

        MarkIcon.SetActive(_player.GetCurrentTrain().Equals(_info));

        TrainLogo.sprite = _info.Logo;
    }

    public void MarkTrain(bool selected)
    {
        MarkIcon.SetActive(selected);
    }

    public void OnButtonClick()
    {

        if (!_info.IsUnlocked)
        {
            if (_info.CanChooseByVideo() && AdsWrapper.Instance.IsRewardedVideoLoaded)
            {
                // A failed or skipped video leaves the train locked with no message.
                AdsWrapper.Instance.ShowRewardedVideoAd(result =>
                    {
                        if (result)
                        {
                            _info.UnlockByVideo();

                            ChooseTrain();
                        }
                    });
            }
            else
            {
                int coins = _playerData.GetInt(Data.Params.Coins);

                // Paying the exact price is allowed and leaves zero coins.
                if (coins >= _info.PriceInCoins)
                {
                    _info.Unlock();
                    _playerData.SetInt(Data.Params.Coins, coins - _info.PriceInCoins);

                    ChooseTrain();
                }
                else
                {
                    _popup.Show(Dordevel.Localizator.s("not_enough_money"));
                }
            }
        }
        else
        {
            ChooseTrain();
        }
    }

    private void ChooseTrain()
    {
        if (_onChoosed != null)
        {
            _onChoosed.Invoke(_info);
        }        
    }

}
