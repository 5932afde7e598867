// Stand-in for NGUI's widgets, popup list, grid, camera and AnimatedAlpha: they keep what scripts set, nothing is drawn.
using System.Collections.Generic;
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	public Color color = Color.white;
	public float alpha { get => color.a; set => color.a = value; }
}

public class UILabel : UIWidget
{
	public string text = "";
	public int fontSize = 20;
}

public class UISprite : UIWidget
{
	public string spriteName = "";
	public float fillAmount = 1f;
	public void MakePixelPerfect() { }
}

public class UITexture : UIWidget
{
	public Texture mainTexture;
	public Material material = new Material();
}

public class UICamera : MonoBehaviour { }

/// <summary>alpha is applied at once to every widget on the object and below it.</summary>
public class AnimatedAlpha : MonoBehaviour
{
	float _alpha = 1f;
	public float alpha
	{
		get => _alpha;
		set { _alpha = value; foreach (var w in GetComponentsInChildren<UIWidget>(true)) w.alpha = value; }
	}
}

/// <summary>Lays the active children out in a column, cellHeight apart.</summary>
public class UIGrid : MonoBehaviour
{
	public float cellHeight = 200f;
	public void Reposition()
	{
		int i = 0;
		foreach (Transform t in transform)
			if (t.gameObject.activeSelf) t.localPosition = new Vector3(0, -cellHeight * i++, 0);
	}
}

/// <summary>Setting value (to a new one) makes this list UIPopupList.current and runs onChange.</summary>
public class UIPopupList : MonoBehaviour
{
	public static UIPopupList current;
	public List<string> items = new();
	public List<EventDelegate> onChange = new();
	string _value;
	public string value
	{
		get => _value;
		set
		{
			if (_value == value) return;
			_value = value;
			var old = current;
			current = this;
			EventDelegate.Execute(onChange);
			current = old;
		}
	}
}

/// <summary>Calls a method of the target by name (private ones too), or a callback.</summary>
public class EventDelegate
{
	public delegate void Callback();
	public MonoBehaviour target;
	public string methodName;
	public EventDelegate(MonoBehaviour target, string methodName) { this.target = target; this.methodName = methodName; }
	Callback call;
	public EventDelegate(Callback call) : this(call.Target as MonoBehaviour, call.Method.Name) { this.call = call; }
	public static EventDelegate Add(List<EventDelegate> list, Callback call) { var d = new EventDelegate(call); list.Add(d); return d; }
	public void Execute()
	{
		if (call != null) { if (!(call.Target is Object o) || o) Engine.Call(call.Target, call.Method, null); return; }
		var m = target ? Engine.FindMethod(target.GetType(), methodName, 0) : null;
		if (m != null) Engine.Call(target, m, null);
	}
	public static void Execute(List<EventDelegate> list) { foreach (var d in list.ToArray()) d.Execute(); }
}
