// Stand-in for Unity's UI package (UnityEngine.UI), part of the engine that is not rebuilt here:
// the graphics, text and slider members that src/ calls, and HorizontalScrollSnap, which comes
// from Unity UI Extensions (a third-party package that no registry serves).
using System;
using System.Collections;
using System.Linq;

namespace UnityEngine.UI
{
	public class Graphic : MonoBehaviour
	{
		public Color color = Color.white;

		/// <summary>
		/// Fades the colour's alpha to alpha over duration seconds.
		/// </summary>
		public void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale)
		{
			StartCoroutine(Fade(color.a, alpha, duration, ignoreTimeScale));
		}

		IEnumerator Fade(float from, float to, float duration, bool ignoreTimeScale)
		{
			for (float t = 0f; t < duration; )
			{
				yield return null;
				t += ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
				color.a = from + (to - from) * Math.Min(1f, t / duration);
			}
		}
	}

	public class Image : Graphic { }

	public class Text : Graphic
	{
		public string text;
	}

	public class Slider : MonoBehaviour
	{
		public float value;
	}

	/// <summary>
	/// Pages are its active child panels, numbered from 1.
	/// </summary>
	public class HorizontalScrollSnap : MonoBehaviour
	{
		public int StartPage = 1;
		public int TargetPage;

		/// <summary>
		/// Counts the pages and goes to StartPage, clamped to them.
		/// </summary>
		public void Initialize()
		{
			int pages = Enumerable.Range(0, transform.childCount).Count(i => transform.GetChild(i).gameObject.activeSelf);
			TargetPage = Math.Max(1, Math.Min(StartPage, pages));
		}
	}
}
