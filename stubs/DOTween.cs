// Stand-in for DOTween (DG.Tweening): tweens that PlayerLoop moves frame by frame once played.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
	public class Tween
	{
		internal float Delay, Duration, Elapsed;
		internal Func<float, bool> Apply;
		Action _onComplete;

		public Tween SetDelay(float delay)
		{
			Delay = delay;
			return this;
		}

		public Tween OnComplete(Action action)
		{
			_onComplete = action;
			return this;
		}

		/// <summary>
		/// Here a tween does nothing until Play is called, unlike DOTween, whose tweens play on
		/// their own by default.
		/// </summary>
		public Tween Play()
		{
			if (!DOTween.Active.Contains(this)) DOTween.Active.Add(this);
			return this;
		}

		public void Kill() => DOTween.Active.Remove(this);

		// Moves the tween on and tells whether it has ended.
		internal bool Tick(float deltaTime)
		{
			Elapsed += deltaTime;
			var time = Elapsed - Delay;
			if (time < 0 || !Apply(Duration > 0 ? Math.Min(time / Duration, 1) : 1) || time < Duration) return false;
			_onComplete?.Invoke();
			return true;
		}
	}

	public class Sequence : Tween
	{
		readonly List<Tween> _tweens = new List<Tween>();
		float _lastStart;

		internal Sequence()
		{
			Apply = _ => _tweens.RemoveAll(t => t.Tick(Time.deltaTime)) >= 0 && _tweens.Count == 0;
		}

		public Sequence Append(Tween tween) => Add(tween, Duration);
		public Sequence Join(Tween tween) => Add(tween, _lastStart);

		Sequence Add(Tween tween, float start)
		{
			_lastStart = start;
			tween.Delay += start;
			Duration = Math.Max(Duration, tween.Delay + tween.Duration);
			_tweens.Add(tween);
			return this;
		}
	}

	public static class DOTween
	{
		internal static readonly List<Tween> Active = new List<Tween>();

		public static Sequence Sequence() => new Sequence();

		internal static void Update(float deltaTime)
		{
			foreach (var tween in Active.ToArray())
				if (tween.Tick(deltaTime)) Active.Remove(tween);
		}

		// The start value is read when the tween starts, after its delay.
		internal static Tween To<T>(Func<T> get, Action<T> set, T end, float duration, Func<T, T, float, T> lerp)
		{
			// Values change linearly here, unlike DOTween, whose default ease is OutQuad.
			var started = false;
			var start = default(T);
			var tween = new Tween { Duration = duration };
			tween.Apply = t =>
			{
				if (!started) (started, start) = (true, get());
				set(lerp(start, end, t));
				return true;
			};
			return tween;
		}
	}

	public static class ShortcutExtensions
	{
		public static Tween DOFade(this CanvasGroup target, float end, float duration) =>
			DOTween.To(() => target.alpha, v => target.alpha = v, end, duration, (a, b, t) => a + (b - a) * t);

		public static Tween DOColor(this Graphic target, Color end, float duration) =>
			DOTween.To(() => target.color, v => target.color = v, end, duration, Color.Lerp);

		public static Tween DOLocalMove(this Transform target, Vector3 end, float duration) =>
			DOTween.To(() => target.localPosition, v => target.localPosition = v, end, duration, Vector3.Lerp);

		public static Tween DOAnchorPos(this RectTransform target, Vector2 end, float duration) =>
			DOTween.To(() => target.anchoredPosition, v => target.anchoredPosition = v, end, duration, Vector2.Lerp);
	}
}
