/*
 * Shows one info entry per train in the injected collection, keeps a coin label in step with
 * player data, and returns to the map once a train is picked. Show starts a coroutine that clears
 * the old entries, waits a frame, then resolves a TrainInfoController for each train with
 * OnChooseTrain as its pick callback.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace Dordevel.UI
{
	public class ChooseTrainScreen : AbstractScreen 
	{
		public CanvasGroup InfosCanvas;
		public Transform InfosParent;
		public Text Coins;

		[Inject] TrainCollection _collection;
		[Inject] PlayerData _player;

		Coroutine _generateCor;
		readonly List<TrainInfoController> _infos = new List<TrainInfoController>();

		void Awake()
		{
			// The callback fires on every parameter change, so it filters on the coins key and
			// does nothing while the label is unassigned.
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
			base.Show(args);
			
			// The handle is reset when generation ends, so overlapping Show calls never start a
			// second pass, yet each later Show rebuilds the list.
			if (_generateCor == null)
				_generateCor = StartCoroutine(GenerateInfos());

			Coins.text = _playerData.GetInt(Data.Params.Coins).ToString();
			
			InfosCanvas.alpha = 0;
			InfosCanvas.DOFade(1, 1).Play();
		}

		public void ButtonBack()
		{
			OnBackPressed();
		}
		protected override void OnBackPressed()
		{
			_controller.GoToScreen<MapScreen>(this);
		}

		IEnumerator GenerateInfos()
		{
			Clear();
			
			// Destroy takes effect at the end of the frame, so waiting one frame lets the old
			// entries leave InfosParent before new ones are added.
			yield return null;
			for (int i = 0; i < _collection.Trains.Length; i++)
			{
				var info = _container.Resolve<TrainInfoController>();
				var rt = info.GetComponent<RectTransform>();
				rt.SetParent(InfosParent);
				rt.localScale = Vector3.one;
				info.Init(_collection.Trains[i], OnChooseTrain);
				_infos.Add(info);
			}

			_generateCor = null;
		}

		void Clear()
		{
			var children = new List<GameObject>();
			foreach (Transform child in InfosParent)
			{
				children.Add(child.gameObject);
			}
			children.ForEach(child => Destroy(child));
			
			_infos.Clear();
		}

		void OnChooseTrain(TrainInfo train)
		{
			_player.SetCurrentTrain(train);
			OnBackPressed();
		}
	}
}
