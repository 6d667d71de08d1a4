/*
 * Shows the end-of-run results panel and closes it through the callback given to Show. The
 * experience counter jumps to the old total and counts up to the new one, while the result lines
 * appear with delays of 0, 1, 2 and 3 seconds. A second pane offering half the reward again for a
 * rewarded video appears only when the reward is positive and an ad is loaded.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Dordevel;
using Zenject;

public class ResultsController : MonoBehaviour
{
    public GameObject RightPane;

    public GameObject ButtonGray;
    public GameObject ButtonGreen;

    public ResultLine PassengersCount;
    public ResultLine PassedStationsCount;
    public ResultLine RewardCount;
    public ResultLine ClaimButton;

    public ResultLine ClaimButton1;
    public ResultLine PassengersCountRight;
    public ResultLine PassedStationsCountRight;
    public ResultLine RewardCountRight;
    public ResultLine ClaimButtonRight;

    public TextCounterView Experience;

    private int _rewardBonus;

    private Action _onClose;

    [Inject]
    private IDataManager _playerData;

    public void Show(TrainController.GameResult result, int expBefore, int gainedExp, Action onClose)
    {
        _onClose = onClose;

        gameObject.SetActive(true);

        Experience.ForceSetValue(expBefore);
        Experience.SetValue(gainedExp+expBefore);

        PassengersCount.Show(result.PassengersLoaded);
        PassedStationsCount.Show(result.StationsPassed, 1f);
        RewardCount.Show(result.Reward, 2f);
        ClaimButton.Show(0, 3f);
        ClaimButton1.Show(0, 3f);

        if (result.Reward > 0 && AdsWrapper.Instance.IsRewardedVideoLoaded)
        {
            RightPane.SetActive(true);

            // Rounded up, so a reward of 7 gives a bonus of 4 and shows 11, and a reward of 1
            // still gives 1.
            _rewardBonus = Mathf.CeilToInt(result.Reward * 0.5f);

            PassengersCountRight.Show(result.PassengersLoaded);
            PassedStationsCountRight.Show(result.StationsPassed, 1f);
            RewardCountRight.Show(result.Reward + _rewardBonus, 2f);
            ClaimButtonRight.Show(0, 3f);

            // Which of the two buttons is active depends on whether the bonus pane is offered.
            ButtonGray.SetActive(true);
            ButtonGreen.SetActive(false);
        }
        else
        {
            RightPane.SetActive(false);

            ButtonGray.SetActive(false);
            ButtonGreen.SetActive(true);
        }
        
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    public void OnClaimButton()
    {
        if (_onClose != null)
        {
            _onClose.Invoke();
        }
    }

    public void OnBonusClaimButton()
    {
        // Coins are added only when the ad reports completion, but the panel closes either way;
        // with no ad loaded it closes with no bonus.
        if (AdsWrapper.Instance.IsRewardedVideoLoaded)
        {
            AdsWrapper.Instance.ShowRewardedVideoAd(isCompleted =>
            {
                if (isCompleted)
                {
                    _playerData.SetInt(Data.Params.Coins, _playerData.GetInt(Data.Params.Coins) + _rewardBonus);
                }

                if (_onClose != null)
                {
                    _onClose.Invoke();
                }
            });
        }
        else
        {
            if (_onClose != null)
            {
                _onClose.Invoke();
            }
        }
    }
}
