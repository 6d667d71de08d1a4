/*
 * Shows the current train's parameters before a run and offers coins for a rewarded video. Show
 * may jump straight to the game screen. Otherwise it caches the parameter rows under ParamsParent
 * and initialises each one with a parameter and the coin count. A null args marks entry from
 * another screen. The reward and row callbacks call Show again with a non-null array, so a refresh
 * skips the interstitial, the fade and the bonus reset.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Dordevel.UI
{
	public class TrainInfoScreen : AbstractScreen
	{
		public const int REWARD = 500;
		static int adCounter = 0;
		static bool _isFirstTimeScreenOpened = true;

		public Text Coins;
		public CanvasGroup InfosCanvas;
		public Transform ParamsParent;
		public GameObject AddCoinsButton;

		static readonly TrainInfo.ParamType[] PARAM_ORDER = new[]
		{
			TrainInfo.ParamType.Engine,
			TrainInfo.ParamType.Stop,
			TrainInfo.ParamType.Brakes,
			TrainInfo.ParamType.WagonsRegular,
			TrainInfo.ParamType.WagonsMedium,
			TrainInfo.ParamType.WagonsBig
		};

		public const int MAX_VIDEO_AD_COUNT = 3;

		TrainInfo _info;
		static int _videoAdShown = 0;
		TrainParamController[] Params;

		[Zenject.Inject] TrainCollection _collection;
		[Zenject.Inject] PlayerData _player;
		[Zenject.Inject] PopupController _popup;

		void Awake()
		{
			_playerData.AddOnParamChangedCallback((key, value) =>
			{
				if (Coins != null)
				{
					if (key == Data.Params.Coins.ToString())
						Coins.text = ((int)value).ToString();
				}
			});
		}

		public override void Show(object[] args)
		{
			_info = _player.GetCurrentTrain();

			// On the first visit of the first session, and for any video-unlocked train, the
			// screen goes straight to the game without being shown.
			if (_player.IsFirstSession() && _isFirstTimeScreenOpened)
			{
				_isFirstTimeScreenOpened = false;
				_controller.GoToScreen<GameScreen>(this, _info);
				return;
			}

			if (_info.IsUnlockedByVideo)
            {
                _controller.GoToScreen<GameScreen>(this, _info);
                return;
            }
			
			base.Show(args);
			CacheParams();
			
			var isFirstTimeScreenOpened = args == null;
			if (isFirstTimeScreenOpened)
			{
                AdsWrapper.Instance.ShowInterstitial();

                InfosCanvas.alpha = 0;
				InfosCanvas.DOFade(1, 1).Play();
				_info.ClearBonus();
			}

			// The video counter is static, so the three-video cap holds across screen instances
			// while the app runs.
			AddCoinsButton.SetActive(AdsWrapper.Instance.IsRewardedVideoLoaded && _videoAdShown < MAX_VIDEO_AD_COUNT);
			
			var coins = _playerData.GetInt(Data.Params.Coins);
			Coins.text = coins.ToString();
			
			SetVideoBonusesActions(isFirstTimeScreenOpened, coins);
		}

		public void ButtonBack()
		{
			OnBackPressed();
		}

		public void OnNextButton()
		{
			_controller.GoToScreen<GameScreen>(this, _info);
		}

		public void OnAddCoinsButton()
        {
            // The button is hidden before the ad so it cannot be tapped twice. If the video fails,
            // it stays hidden until the next Show.
            AddCoinsButton.SetActive(false);
            AdsWrapper.Instance.ShowRewardedVideoAd(result => 
            {
                if (result)
                {
                    _videoAdShown++;
                    var coins = _playerData.GetInt(Data.Params.Coins);
                    _playerData.SetInt(Data.Params.Coins, coins + REWARD);
                    Show(new object[] { true });
                    _popup.Show(string.Format(Localizator.s("video_reward_coins"), REWARD)); 
                }
            });
		}

		void SetVideoBonusesActions(bool isFirstTimeScreenOpened, int coins)
		{
			// Rows pair with PARAM_ORDER by index. With six types and four rows, only Engine,
			// Stop, Brakes and WagonsRegular are shown.
			for (var i = 0; i < Mathf.Min(PARAM_ORDER.Length, Params.Length); i++)
			{
				var param = _info.GetParam(PARAM_ORDER[i]);
				Params[i].Init(param, coins, () => { Show(new object[] { true }); });
			}
		}

		protected override void OnBackPressed()
		{
			_controller.GoToScreen<MapScreen>(this);
		}

		void CacheParams()
		{
			// Rows are rebuilt only when the child count has changed since the last cache.
			if (Params != null && Params.Length == ParamsParent.childCount)
			{
				return;
			}

			Params = new TrainParamController[ParamsParent.childCount];
			var i = 0;
			foreach (Transform child in ParamsParent)
			{
				Params[i] = child.GetComponent<TrainParamController>();
				i++;
			}
		}
	}
}
