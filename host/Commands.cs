using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

// The host's commands. Each command that acts runs one frame after it, then
// prints what a player would notice: texts that appeared or changed, panels opened or closed, the
// game pausing or resuming. Debug.Log lines, URLs, scene loads and script errors the engine prints itself.
public class Commands
{
	Dictionary<string, string> texts = new Dictionary<string, string>();
	HashSet<string> panels = new HashSet<string>();
	bool paused;

	static TextWriter Out { get { return EngineHost.Output; } }
	static readonly CultureInfo Inv = CultureInfo.InvariantCulture;

	// The first frames: the scene loads (and, on the first start, loads again).
	public void Start()
	{
		EngineHost.Run(0.04f);
		Report();
	}

	public void Run(string line)
	{
		string[] words = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
		string rest = words.Length > 1 ? line.Substring(line.IndexOf(' ') + 1).Trim() : "";
		string arg = "";
		if (words.Length > 1)
		{
			int at = rest.IndexOf(' ');
			arg = at < 0 ? "" : rest.Substring(at + 1).Trim();
		}
		switch (words[0])
		{
			case "press": Press(words.Length > 1 ? words[1] : "", arg); break;
			case "toggle": SetToggle(words.Length > 1 ? words[1] : "", arg); break;
			case "joystick": Joystick(words); break;
			case "key": Key(rest); break;
			case "mouse": Mouse(words); break;
			case "gui": GUI.Click(rest); Frame(); break;
			case "wait": Wait(rest); break;
			case "show": Show(); break;
			case "objects": Objects(); break;
			case "prefs": Prefs(); break;
			case "scene": SceneManager.LoadScene(rest); Frame(); break;
			case "remote": if (Remote.Run(rest)) Frame(); break;
			default:
				Out.WriteLine("commands: press <Component>.<Method> [args] | toggle <name> on|off | joystick <x> <y> | joystick release | key <KeyCode> | mouse down|up | mouse move <dx> <dy> | gui <text> | wait <seconds> | show | objects | prefs | scene <name> | quit");
				break;
		}
	}

	void Press(string handler, string arg)
	{
		Build.Control c;
		if (!Build.Controls.TryGetValue(handler, out c) || c.control == null)
		{
			Out.WriteLine("no control is wired to " + handler);
			return;
		}
		if (!c.control.gameObject.activeInHierarchy)
		{
			Out.WriteLine(Build.PathOf(c.control.transform) + " is not on screen");
			return;
		}
		// A tap comes from the event system's update: an exception in its handler is printed and the
		// game goes on, as the engine does for scripts.
		try { c.tap(arg); }
		catch (Exception e) { Out.WriteLine(e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace); }
		Frame();
	}

	void SetToggle(string name, string value)
	{
		Toggle t;
		if (!Build.Toggles.TryGetValue(name, out t) || t == null || (value != "on" && value != "off"))
		{
			Out.WriteLine("usage: toggle <name> on|off, names: " + string.Join(", ", Build.Toggles.Where(kv => kv.Value != null).Select(kv => kv.Key)));
			return;
		}
		if (!t.gameObject.activeInHierarchy)
		{
			Out.WriteLine(Build.PathOf(t.transform) + " is not on screen");
			return;
		}
		t.isOn = value == "on";
		if (t.isOn != (value == "on")) Out.WriteLine(name + " stays " + (t.isOn ? "on" : "off") + " (its group keeps one on)");
		Frame();
	}

	// The on-screen stick of the scene: x and y from -1 to 1.
	void Joystick(string[] words)
	{
		UIJoystick stick = GameController.SharedController() ? GameController.SharedController().joystick : null;
		if (stick == null)
		{
			Out.WriteLine("no joystick in this scene");
			return;
		}
		if (!stick.gameObject.activeInHierarchy)
		{
			Out.WriteLine("the joystick is not on screen");
			return;
		}
		float x, y;
		if (words.Length == 2 && words[1] == "release") stick.OnEndDrag(null);
		else if (words.Length == 3 && float.TryParse(words[1], NumberStyles.Float, Inv, out x) && float.TryParse(words[2], NumberStyles.Float, Inv, out y))
			stick.OnDrag(new Vector2(x * stick.radius, y * stick.radius));
		else
		{
			Out.WriteLine("usage: joystick <x> <y> | joystick release");
			return;
		}
		Frame();
	}

	void Key(string name)
	{
		KeyCode key;
		if (!Enum.TryParse(name, true, out key))
		{
			Out.WriteLine("keys: " + string.Join(", ", Enum.GetNames(typeof(KeyCode))));
			return;
		}
		Input.PressKey(key);
		Frame();
	}

	// The left mouse button, held from `mouse down` to `mouse up`; `mouse move` is one frame's move of
	// the mouse: the axes "Mouse X" and "Mouse Y" for that frame only.
	void Mouse(string[] words)
	{
		float x, y;
		if (words.Length == 2 && (words[1] == "down" || words[1] == "up"))
			Input.SetMouseButton(0, words[1] == "down");
		else if (words.Length == 4 && words[1] == "move" && float.TryParse(words[2], NumberStyles.Float, Inv, out x) && float.TryParse(words[3], NumberStyles.Float, Inv, out y))
		{
			Input.SetAxis("Mouse X", x);
			Input.SetAxis("Mouse Y", y);
			EngineHost.RunFrame();
			Input.SetAxis("Mouse X", 0f);
			Input.SetAxis("Mouse Y", 0f);
			Report();
			return;
		}
		else
		{
			Out.WriteLine("usage: mouse down|up | mouse move <dx> <dy>");
			return;
		}
		Frame();
	}

	void Wait(string seconds)
	{
		float s;
		if (!float.TryParse(seconds, NumberStyles.Float, Inv, out s) || s < 0)
		{
			Out.WriteLine("usage: wait <seconds>");
			return;
		}
		EngineHost.Run(s);
		Report();
	}

	void Frame()
	{
		EngineHost.RunFrame();
		Report();
	}

	// ---- what is on screen ----

	static bool OnScreen(Component c) { return c != null && c.gameObject.activeInHierarchy; }

	static Dictionary<string, string> VisibleTexts(bool withEmpty = false)
	{
		var found = new Dictionary<string, string>();
		foreach (var t in UnityEngine.Object.FindObjectsOfType<Text>())
			if (t.enabled && (withEmpty || !string.IsNullOrEmpty(t.text))) Put(found, Build.PathOf(t.transform), t.text);
		foreach (var f in UnityEngine.Object.FindObjectsOfType<InputField>())
			if (f.enabled) Put(found, Build.PathOf(f.transform), f.text);
		return found;
	}

	// Texts on copies of one prefab share a path: the second is "path #2", and so on.
	static void Put(Dictionary<string, string> found, string path, string text)
	{
		string key = path;
		for (int i = 2; found.ContainsKey(key); i++) key = path + " #" + i;
		found[key] = text;
	}

	static List<string> OpenPanels()
	{
		return Build.Panels.Where(p => p != null && p.activeInHierarchy).Select(p => p.name).ToList();
	}

	// Prints what changed on screen since the last report.
	void Report()
	{
		var now = VisibleTexts();
		var open = new HashSet<string>(OpenPanels());
		foreach (var p in panels.Where(p => !open.Contains(p))) Out.WriteLine("[closed] " + p);
		foreach (var p in open.Where(p => !panels.Contains(p))) Out.WriteLine("[open] " + p);
		foreach (var kv in now)
		{
			string before;
			if (!texts.TryGetValue(kv.Key, out before) || before != kv.Value)
				Out.WriteLine("[text] " + Short(kv.Key) + ": " + kv.Value.Replace("\n", " / "));
		}
		bool nowPaused = Time.timeScale == 0f;
		if (nowPaused != paused) Out.WriteLine(nowPaused ? "[paused]" : "[resumed]");
		texts = now;
		panels = open;
		paused = nowPaused;
	}

	// The last two parts of a path: enough to tell texts apart ("page_main/LevelText").
	static string Short(string path)
	{
		string[] parts = path.Split('/');
		return parts.Length < 2 ? path : parts[parts.Length - 2] + "/" + parts[parts.Length - 1];
	}

	void Show()
	{
		GameController gc = GameController.SharedController();
		Out.WriteLine("scene " + SceneManager.GetActiveScene().name + ", " + Time.realtimeSinceStartup.ToString("0.00", Inv) + " s"
			+ (Time.timeScale == 0f ? ", paused" : "") + (gc ? ", state " + gc.GameState + (gc.ShowingMap ? ", showing the map" : "") : ""));
		Out.WriteLine("name " + Controller.GetUserName() + ", level " + Controller.GetLevel() + ", points " + Controller.GetCurrency().ToString("n0", Inv)
			+ " (total " + Controller.GetTotalCurrency().ToString("n0", Inv) + ")");
		if (gc) Out.WriteLine("chosen skin " + gc.characterEditor.mats[Controller.GetTextureIndex(0)].name + ", tattoo " + gc.characterEditor.tatooTextures[Controller.GetTatooIndex(0)].name);
		var meters = new List<string>();
		foreach (var s in UnityEngine.Object.FindObjectsOfType<KTSlider>()) meters.Add(s.name + " " + s.CurrentValue.ToString("0.##", Inv));
		foreach (var b in UnityEngine.Object.FindObjectsOfType<UIProgressBar>()) meters.Add(b.name + " " + b.fillAmount.ToString("0.##", Inv));
		if (meters.Count > 0) Out.WriteLine("meters: " + string.Join(", ", meters));
		if (gc && gc.player) ShowPlayer(gc);
		foreach (var f in UnityEngine.Object.FindObjectsOfType<FamilyMember>()) Out.WriteLine(FamilyScene.Describe(f));
		Out.WriteLine("open: " + string.Join(", ", OpenPanels()) + (gc && gc.miniMap.activeInHierarchy ? ", mini map" : ""));
		// The full map's icons, as FullScreenMap copies them from the mini map's items.
		var mapIcons = UnityEngine.Object.FindObjectsOfType<bl_IconItem>().Select(i => i.GetComponent<Image>().sprite).Where(i => i != null).Select(i => i.name).ToList();
		if (mapIcons.Count > 0) Out.WriteLine("map icons: " + string.Join(", ", mapIcons));
		foreach (var kv in VisibleTexts(true)) Out.WriteLine("  " + Short(kv.Key) + ": " + (kv.Value.Length == 0 ? "(empty)" : kv.Value.Replace("\n", " / ")));
		Out.WriteLine("buttons: " + string.Join(", ", Build.Controls.Where(kv => OnScreen(kv.Value.control)).Select(kv => kv.Key)));
		Out.WriteLine("toggles: " + string.Join(", ", Build.Toggles.Where(kv => OnScreen(kv.Value)).Select(kv => kv.Key + (kv.Value.isOn ? " on" : " off"))));
	}

	// The player: its state, place, speed over the ground and animation, and where the camera is from it.
	static void ShowPlayer(GameController gc)
	{
		KTPlayer p = gc.player;
		Vector3 v = p.GetComponent<Rigidbody>().velocity;
		AnimatorStateInfo anim = p.model.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0);
		string animation = PlayerPrefab.StateNames.FirstOrDefault(n => anim.IsName(n)) ?? "?";
		Out.WriteLine("player " + p.State + " at " + Vec(p.transform.position) + ", speed " + new Vector3(v.x, 0, v.z).magnitude.ToString("0.##", Inv)
			+ (v.y != 0f ? ", rising " + v.y.ToString("0.##", Inv) : "") + ", animation " + animation
			+ (p.isInvincible ? ", invincible (" + p.myRenderer[0].material.name + ")" : ""));
		Texture tatoo = p.myRenderer[0].materials[p.tatooMatIndex].mainTexture;
		Out.WriteLine("player wears skin " + p.myRenderer[0].material.name + ", tattoo " + (tatoo ? tatoo.name : "none"));
		Transform cam = Camera.main ? Camera.main.transform : null;
		if (cam) Out.WriteLine("camera at " + Vec(p.transform.InverseTransformPoint(cam.position)) + " from the player, turned " + Vec((Quaternion.Inverse(p.transform.rotation) * cam.rotation).eulerAngles) + (cam.parent == p.transform ? ", riding with it" : ""));
		// The enemies within the area where they wake (60): state, health and how far.
		var near = UnityEngine.Object.FindObjectsOfType<Enemy>().Select(e => (e, d: Vector3.Distance(e.transform.position, p.transform.position))).Where(x => x.d < 60f).OrderBy(x => x.d)
			.Select(x => x.e.name + " " + x.e.State.ToString().Replace("kEnemy", "").ToLower() + " " + x.e.health + "/" + x.e.maxHealth + " " + x.d.ToString("0.#", Inv) + " away");
		Out.WriteLine("enemies near: " + (near.Any() ? string.Join(", ", near) : "none"));
		// The other players online: their view, state, the health their bar shows and where they are.
		foreach (var c in UnityEngine.Object.FindObjectsOfType<NetworkCharacter>().Where(c => !c.photonView.isMine))
			Out.WriteLine("player " + c.nameText.text + " (view " + c.photonView.viewID + ") " + c.GetComponent<KTPlayer>().State + " " + c.GetComponent<NetworkHealth>().energyBar.valueCurrent + "/" + c.GetComponent<NetworkHealth>().energyBar.valueMax + " at " + Vec(c.transform.position));
	}

	static string Vec(Vector3 p)
	{
		return "(" + p.x.ToString("0.##", Inv) + ", " + p.y.ToString("0.##", Inv) + ", " + p.z.ToString("0.##", Inv) + ")";
	}

	// The active objects of the world (the UI is left to `show`).
	void Objects()
	{
		int ui = 0;
		foreach (var t in UnityEngine.Object.FindObjectsOfType<Transform>())
		{
			if (t.root.name == "Canvas") { ui++; continue; }
			Vector3 p = t.position;
			Out.WriteLine(Build.PathOf(t) + " (" + p.x.ToString("0.##", Inv) + ", " + p.y.ToString("0.##", Inv) + ", " + p.z.ToString("0.##", Inv) + ")");
		}
		Out.WriteLine("(and " + ui + " UI objects on screen)");
	}

	void Prefs()
	{
		Out.WriteLine("saved progress in " + Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt") + ":");
		foreach (var kv in PlayerPrefs.All)
			Out.WriteLine("  " + kv.Key + " = " + Convert.ToString(kv.Value, Inv));
	}
}
