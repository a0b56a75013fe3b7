// Stand-in for LeanTween, a third-party tweening library that no registry serves: the tweens and
// curves that src/ uses, run frame by frame by a runner object kept across scenes.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Only five ease types; LeanTween's own enum has many more, such as linear and the other in, out
/// and in-out curves.
/// </summary>
public enum LeanTweenType { easeInQuad, easeInBack, easeOutBack, easeOutBounce, easeOutElastic }

public class LTDescr
{
	internal GameObject target;
	internal Vector3 from, to;
	internal float time, elapsed;
	internal Action<Vector3> apply;
	internal Func<float, float> curve = t => t;
	internal Action onComplete;
	internal bool estimated;

	public LTDescr setEase(LeanTweenType type) { curve = t => Ease(type, t); return this; }
	public LTDescr setFrom(Vector3 from) { this.from = from; return this; }
	public LTDescr setOnComplete(Action onComplete) { this.onComplete = onComplete; return this; }

	/// <summary>
	/// Runs on unscaled time.
	/// </summary>
	public LTDescr setUseEstimatedTime(bool useEstimatedTime) { estimated = useEstimatedTime; return this; }

	static float Ease(LeanTweenType type, float t)
	{
		const float s = 1.70158f;
		switch (type)
		{
			case LeanTweenType.easeInQuad:
				return t * t;
			case LeanTweenType.easeInBack:
				return t * t * ((s + 1f) * t - s);
			case LeanTweenType.easeOutBack:
				t -= 1f;
				return t * t * ((s + 1f) * t + s) + 1f;
			case LeanTweenType.easeOutBounce:
				if (t < 1f / 2.75f) return 7.5625f * t * t;
				if (t < 2f / 2.75f) return 7.5625f * (t -= 1.5f / 2.75f) * t + 0.75f;
				if (t < 2.5f / 2.75f) return 7.5625f * (t -= 2.25f / 2.75f) * t + 0.9375f;
				return 7.5625f * (t -= 2.625f / 2.75f) * t + 0.984375f;
			default:
				return t >= 1f ? 1f : (float)(Math.Pow(2d, -10d * t) * Math.Sin((t - 0.075d) * 2d * Math.PI / 0.3d)) + 1f;
		}
	}
}

public class LeanTween : MonoBehaviour
{
	static LeanTween runner;
	readonly List<LTDescr> tweens = new List<LTDescr>();

	/// <summary>
	/// Every Graphic on the object and its children.
	/// </summary>
	public static LTDescr alpha(GameObject gameObject, float to, float time)
	{
		Graphic[] graphics = Graphics(gameObject).ToArray();
		float from = graphics.Length > 0 ? graphics[0].color.a : 1f;
		return Add(gameObject, new Vector3(from, 0f, 0f), new Vector3(to, 0f, 0f), time, v => { foreach (Graphic g in graphics) g.color.a = v.x; });
	}

	public static LTDescr moveLocalX(GameObject gameObject, float to, float time)
	{
		Transform t = gameObject.transform;
		return Add(gameObject, new Vector3(t.localPosition.x, 0f, 0f), new Vector3(to, 0f, 0f), time, v => t.localPosition.x = v.x);
	}

	public static LTDescr moveLocalY(GameObject gameObject, float to, float time)
	{
		Transform t = gameObject.transform;
		return Add(gameObject, new Vector3(t.localPosition.y, 0f, 0f), new Vector3(to, 0f, 0f), time, v => t.localPosition.y = v.x);
	}

	public static LTDescr scale(GameObject gameObject, Vector3 to, float time)
	{
		Transform t = gameObject.transform;
		return Add(gameObject, t.localScale, to, time, v => t.localScale = v);
	}

	/// <summary>
	/// Swells the scale by up to amount and settles back to where it was.
	/// </summary>
	public static LTDescr punchScale(GameObject gameObject, float amount, float time)
	{
		Vector3 start = gameObject.transform.localScale;
		LTDescr tween = scale(gameObject, start * (1f + amount), time);
		tween.curve = t => (float)Math.Sin(t * 2d * Math.PI) * (1f - t);
		return tween;
	}

	static IEnumerable<Graphic> Graphics(GameObject gameObject)
	{
		IEnumerable<Graphic> own = gameObject.GetComponents<Graphic>();
		for (int i = 0; i < gameObject.transform.childCount; i++) own = own.Concat(Graphics(gameObject.transform.GetChild(i).gameObject));
		return own;
	}

	static LTDescr Add(GameObject target, Vector3 from, Vector3 to, float time, Action<Vector3> apply)
	{
		if (runner == null)
		{
			GameObject go = new GameObject("LeanTween");
			DontDestroyOnLoad(go);
			runner = go.AddComponent<LeanTween>();
		}
		LTDescr tween = new LTDescr { target = target, from = from, to = to, time = time, apply = apply };
		runner.tweens.Add(tween);
		return tween;
	}

	void Update()
	{
		foreach (LTDescr tween in tweens.ToArray())
		{
			if (tween.target == null)
			{
				tweens.Remove(tween);
				continue;
			}
			tween.elapsed += tween.estimated ? Time.unscaledDeltaTime : Time.deltaTime;
			float t = tween.time > 0f ? Math.Min(1f, tween.elapsed / tween.time) : 1f;
			tween.apply(tween.from + (tween.to - tween.from) * tween.curve(t));
			if (t < 1f) continue;
			tweens.Remove(tween);
			if (tween.onComplete != null) tween.onComplete();
		}
	}
}
