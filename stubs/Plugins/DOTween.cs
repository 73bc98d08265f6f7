// Stand-in for DOTween (Demigiant): DOTween.To for a float with a setter, run by the frame loop.
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening.Core
{
	public delegate void DOSetter<T>(T pNewValue);
}

namespace DG.Tweening
{
	using DG.Tweening.Core;

	public class Tweener
	{
		internal DOSetter<float> setter;
		internal float startValue;
		internal float endValue;
		internal float duration;
		internal float elapsed;
	}

	public static class DOTween
	{
		// Moves the value from startValue to endValue over duration seconds of scaled time,
		// calling the setter every frame; the first call gives startValue, the last endValue.
		public static Tweener To(DOSetter<float> setter, float startValue, float endValue, float duration)
		{
			Tweener t = new Tweener();
			t.setter = setter;
			t.startValue = startValue;
			t.endValue = endValue;
			t.duration = duration;
			setter(startValue);
			DOTweenDriver.Add(t);
			return t;
		}
	}

	// Object kept across scene loads that advances the running tweens once a frame.
	internal class DOTweenDriver : MonoBehaviour
	{
		static DOTweenDriver instance;
		readonly List<Tweener> tweens = new List<Tweener>();

		internal static void Add(Tweener t)
		{
			if (instance == null)
			{
				GameObject go = new GameObject("[DOTween]");
				DontDestroyOnLoad(go);
				instance = go.AddComponent<DOTweenDriver>();
			}
			instance.tweens.Add(t);
		}

		void Update()
		{
			// Copied, so a setter that starts a new tween does not change the list being walked.
			foreach (Tweener t in tweens.ToArray())
			{
				t.elapsed += Time.deltaTime;
				float k = t.elapsed >= t.duration ? 1f : t.elapsed / t.duration;
				t.setter(t.startValue + (t.endValue - t.startValue) * k);
				if (k >= 1f)
				{
					tweens.Remove(t);
				}
			}
		}
	}
}
