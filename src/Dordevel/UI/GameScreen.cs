/*
 * Runs a play session. Show looks up the cabin bound under the current train's title, stretches it
 * over CabinsParent, fades in from black and starts the injected train with callbacks for the
 * finish and for in-game messages. The finish callback awards experience and opens the results
 * panel, whose close handler saves the city and moves to the map. Hide deactivates the train and
 * cabin, clears video unlocks, resets the player and hides the banner ad.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace Dordevel.UI
{
	public class GameScreen : AbstractScreen
	{
		public Transform CabinsParent;
		public Image Fader;
		public ResultsController Results;

		[Inject] TrainController _train;
		[Inject] PlayerData _player;

		CabinController _currentCabin;
		Sequence _rewardSequence;
		TrainInfo _info;
		CityInfo _city;
		public Text Reward;

		void Awake()
		{
			// Removes anything left under CabinsParent before the first cabin is attached.
			Clear();
			Reward.gameObject.SetActive(false);
		}

		public override void Show(object[] args)
		{
			base.Show(args);
			_info = _player.GetCurrentTrain();
			_city = _player.GetSelectedCity();

			Results.Hide();
			
			try
			{
				// Cabins are bound by train title. An unbound title throws, which logs and returns
				// to the main menu before any fade or train setup runs.
				_currentCabin = _container.ResolveId<CabinController>(_info.Title);
			}
			catch (ZenjectException e)
			{
				Debug.Log("Cabin not found for: " + _info.Title + " -" + e.Message);
				OnBackPressed();
				return;
			}

			Fader.color = Color.black;
			Fader.gameObject.SetActive(true);
			Fader.DOColor(Color.clear, 2).OnComplete(() => { Fader.gameObject.SetActive(false); }).Play();
			
			_train.gameObject.SetActive(true);
			
			var rt = _currentCabin.GetComponent<RectTransform>();
			rt.SetParent(CabinsParent);
			// Zero offsets with anchors spanning 0 to 1 make the cabin fill CabinsParent exactly,
			// whatever layout it had before.
			rt.anchoredPosition = Vector2.zero;
			rt.offsetMax = Vector2.zero;
			rt.offsetMin = Vector2.zero;
			rt.anchorMax = Vector2.one;
			rt.anchorMin = Vector2.zero;
			rt.localScale = Vector3.one;
            _train.Init(_info, _currentCabin, _city, OnGameFinished, OnMessage);
			_currentCabin.gameObject.SetActive(true);
			
			_currentCabin.Init(_info, _train);
			AdsWrapper.Instance.ShowBanner();
		}

		public override void Hide()
		{
			base.Hide();
			_train.StopAllSounds();
			_train.gameObject.SetActive(false);
			// This stays null if no cabin was ever resolved, so the check guards a Hide that
			// follows a failed first Show.
			if (_currentCabin != null)
				_currentCabin.gameObject.SetActive(false);
			
			_player.ClearUnlockedByVideoTrains();
			_player.CheckAndResetCurrentPlayer();
			AdsWrapper.Instance.HideBanner();
        }

		public void ButtonBack()
		{
			OnBackPressed();
		}
		protected override void OnBackPressed()
		{
			_controller.GoToScreen<MainMenuScreen>(this);
		}

		void Clear()
		{
			var children = new List<GameObject>();
			foreach (Transform child in CabinsParent)
			{
				children.Add(child.gameObject);
			}
			children.ForEach(child => Destroy(child));
		}

		void OnGameFinished(TrainController.GameResult result)
		{
			// Experience is read before AddExperience changes it, so Results gets both the old value
			// and the gain.
			var oldExp = _playerData.GetInt(Data.Params.Experience);
			var gainedExp = _player.AddExperience(_city.Passengers, _city.StationsAtWay, result.PassengersLoaded, result.StationsPassed);
			Results.Show(result, oldExp, gainedExp, OnCloseResults);
		}

		public void OnCloseResults()
		{
			_player.SetCurrentCity(_city);
			_controller.GoToScreen<MapScreen>(this);
		}

		public void OnMessage(string message)
		{
			
			Reward.gameObject.SetActive(true);
			
			Reward.text = message;
			Reward.color = Color.white;
			Reward.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
			// The text rises 200 units over 2 s. The fade waits 1 s and lasts 1 s, so both finish
			// together and the text is then hidden. The previous message's sequence is killed and
			// colour and position are reset, so a new message restarts cleanly.
			if (_rewardSequence != null)
				_rewardSequence.Kill();
			Sequence s = DOTween.Sequence();
			s.Append(Reward.GetComponent<RectTransform>().DOAnchorPos(new Vector2(0, 200),2));
			s.Join(Reward.DOColor(new Color(1, 1, 1, 0), 1).SetDelay(1));
			// Killing the previous sequence does not run its OnComplete, so an older message
			// cannot hide the text of a newer one.
			s.Play().OnComplete(() => { Reward.gameObject.SetActive(false); });
			_rewardSequence = s;
		}
	}
}
