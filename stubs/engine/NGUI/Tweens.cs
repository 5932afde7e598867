// Stand-in for NGUI's tweens: Begin adds or reuses the tweener and moves the value from where it is to `to` over the duration, frame by frame on the simulated clock.
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
	public enum Method { Linear, EaseIn, EaseOut, EaseInOut, BounceIn, BounceOut }
	public Method method;
	public float duration = 1f;
	float startTime;

	protected static T Get<T>(GameObject go) where T : UITweener => go.GetComponent<T>() ?? go.AddComponent<T>();

	protected T Run<T>(float duration) where T : UITweener
	{
		this.duration = duration;
		method = Method.Linear;
		startTime = Time.time;
		Capture();
		enabled = duration > 0f;
		if (!enabled) Apply(1f);
		return (T)this;
	}

	protected abstract void Capture();
	protected abstract void Apply(float f);

	void Update()
	{
		// Progress is measured on Time.time, so it follows Time.timeScale; NGUI's tweeners by
		// default ignore the time scale and advance on real time.
		float t = Mathf.Clamp01((Time.time - startTime) / duration), pi = Mathf.PI;
		Apply(method == Method.EaseIn ? 1f - Mathf.Cos(t * pi / 2) : method == Method.EaseOut ? Mathf.Sin(t * pi / 2)
			: method == Method.EaseInOut ? t - Mathf.Sin(t * 2 * pi) / (2 * pi)
			: method == Method.BounceIn ? 1f - Bounce(1f - t) : method == Method.BounceOut ? Bounce(t) : t);
		enabled = t < 1f;
	}

	static float Bounce(float t) =>
		t < 1 / 2.75f ? 7.5625f * t * t : t < 2 / 2.75f ? 7.5625f * (t -= 1.5f / 2.75f) * t + 0.75f
		: t < 2.5f / 2.75f ? 7.5625f * (t -= 2.25f / 2.75f) * t + 0.9375f : 7.5625f * (t -= 2.625f / 2.75f) * t + 0.984375f;
}

public class TweenPosition : UITweener
{
	public Vector3 from, to;
	public static TweenPosition Begin(GameObject go, float duration, Vector3 pos) { var t = Get<TweenPosition>(go); t.to = pos; return t.Run<TweenPosition>(duration); }
	protected override void Capture() => from = transform.localPosition;
	protected override void Apply(float f) => transform.localPosition = Vector3.Lerp(from, to, f);
}

public class TweenScale : UITweener
{
	public Vector3 from, to;
	public static TweenScale Begin(GameObject go, float duration, Vector3 scale) { var t = Get<TweenScale>(go); t.to = scale; return t.Run<TweenScale>(duration); }
	protected override void Capture() => from = transform.localScale;
	protected override void Apply(float f) => transform.localScale = Vector3.Lerp(from, to, f);
}

/// <summary>Lerps the Euler angles.</summary>
public class TweenRotation : UITweener
{
	public Vector3 from, to;
	public static TweenRotation Begin(GameObject go, float duration, Quaternion rot) { var t = Get<TweenRotation>(go); t.to = rot.eulerAngles; return t.Run<TweenRotation>(duration); }
	protected override void Capture() => from = transform.localRotation.eulerAngles;
	protected override void Apply(float f) => transform.localRotation.eulerAngles = Vector3.Lerp(from, to, f);
}

/// <summary>The alpha of the UIWidgets on the object.</summary>
public class TweenAlpha : UITweener
{
	public float from, to;
	public static TweenAlpha Begin(GameObject go, float duration, float alpha) { var t = Get<TweenAlpha>(go); t.to = alpha; return t.Run<TweenAlpha>(duration); }
	protected override void Capture() => from = GetComponent<UIWidget>()?.alpha ?? 1f;
	protected override void Apply(float f) { foreach (var w in GetComponents<UIWidget>()) w.alpha = Mathf.Lerp(from, to, f); }
}

/// <summary>The color of the UIWidget on the object.</summary>
public class TweenColor : UITweener
{
	public Color from, to;
	public static TweenColor Begin(GameObject go, float duration, Color color) { var t = Get<TweenColor>(go); t.to = color; return t.Run<TweenColor>(duration); }
	protected override void Capture() => from = GetComponent<UIWidget>()?.color ?? Color.white;
	protected override void Apply(float f) { if (GetComponent<UIWidget>() is UIWidget w) w.color = Color.Lerp(from, to, f); }
}
