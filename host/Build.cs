using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

// Helpers the scene builders use to make objects and controls in code, and the host's own record of
// what a tap reaches: UnityEvent has no listener lookup, so each control is kept here under the
// handler it was wired to ("MainPageUI.OnEndEditName").
public static class Build
{
	public class Control
	{
		public Component control;
		public Action<string> tap;
	}

	public static readonly Dictionary<string, Control> Controls = new Dictionary<string, Control>();
	public static readonly Dictionary<string, Toggle> Toggles = new Dictionary<string, Toggle>();
	// Objects that `show` lists as open panels while they are on screen.
	public static readonly List<GameObject> Panels = new List<GameObject>();

	public static GameObject Obj(string name, Transform parent = null, bool active = true)
	{
		var go = new GameObject(name);
		if (parent != null) go.transform.SetParent(parent, false);
		go.SetActive(active);
		return go;
	}

	public static GameObject At(string name, Vector3 position, Transform parent = null)
	{
		var go = Obj(name, parent);
		go.transform.position = position;
		return go;
	}

	// A UI object (it has a RectTransform).
	public static GameObject Ui(string name, Transform parent, bool active = true)
	{
		var go = Obj(name, parent, active);
		go.AddComponent<RectTransform>();
		return go;
	}

	public static T Add<T>(string name, Transform parent, bool active = true) where T : Component
	{
		return Ui(name, parent, active).AddComponent<T>();
	}

	public static GameObject Panel(string name, Transform parent, bool active)
	{
		var go = Ui(name, parent, active);
		Panels.RemoveAll(p => p == null);
		Panels.Add(go);
		return go;
	}

	public static Text Label(string name, Transform parent, string text = "", bool active = true)
	{
		var t = Add<Text>(name, parent, active);
		t.text = text;
		return t;
	}

	// A button whose click runs action; `press handler` taps it.
	public static Button Button(string name, Transform parent, string handler, Action action, bool active = true)
	{
		var b = Add<Button>(name, parent, active);
		if (action != null)
		{
			b.onClick.AddListener(() => action());
			Controls[handler] = new Control { control = b, tap = arg => b.onClick.Invoke() };
		}
		return b;
	}

	// A row of choices whose button n runs action(n - 1); `press handler n` taps it.
	public static void Choices(string name, Transform parent, string handler, int count, Action<int> action)
	{
		var row = Ui(name, parent);
		Controls[handler] = new Control { control = row.transform, tap = arg =>
		{
			int n;
			if (int.TryParse(arg, out n) && n >= 1 && n <= count) action(n - 1);
			else EngineHost.Output.WriteLine("usage: press " + handler + " <1 to " + count + ">");
		} };
	}

	// A second handler on a control (a hold button's release, as an EventTrigger would send it).
	public static void Also(Component control, string handler, Action action)
	{
		Controls[handler] = new Control { control = control, tap = arg => action() };
	}

	// A text field; `press handler text` types the text and ends the edit.
	public static InputField Field(string name, Transform parent, string handler, Action<string> onEndEdit)
	{
		var f = Add<InputField>(name, parent);
		Controls[handler] = new Control { control = f, tap = arg => { f.text = arg; onEndEdit(arg); } };
		return f;
	}

	// A toggle, in group if given; `toggle name on|off` sets it.
	public static Toggle Toggle(string name, Transform parent, ToggleGroup group, bool on = false)
	{
		var t = Add<Toggle>(name, parent);
		t.group = group;
		t.isOn = on;
		Toggles[name] = t;
		return t;
	}

	// The path of an object from its root, e.g. "Canvas/DefaultUI/MenuUI".
	public static string PathOf(Transform t)
	{
		return t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name;
	}
}
