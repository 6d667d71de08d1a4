/*
 * Base of every screen: Show and Hide only switch the object on or off, and an Escape press seen
 * in Update calls the screen's OnBackPressed, so only active screens respond.
 */
using UnityEngine;
using Zenject;

namespace Dordevel.UI
{
	public abstract class AbstractScreen : MonoBehaviour
	{
		[Inject] protected IDataManager _playerData;
		[Inject] protected ScreensController _controller;
		[Inject] protected DiContainer _container;
		[Inject] protected StaticData _staticData;

		public virtual void Show(object[] args)
		{
			gameObject.SetActive(true);
		}

		public virtual void Hide()
		{
			gameObject.SetActive(false);
		}

		protected abstract void OnBackPressed();

		void Update()
		{
			if (Input.GetKeyDown(KeyCode.Escape))
				OnBackPressed();
		}
	}
}
