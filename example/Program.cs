// The start: plays Unity's part for the game's scripts, and no more. It builds the first scene ("UI Root"
// with CUIManager and every object its fields name), registers the scene "game" that CUIManager.Start
// loads, and runs the frame loop on commands read from standard input, one a line:
//   run SECONDS [FPS] | tap X Y | click NAME [MESSAGE] | back | answer yes|no | pause | resume | show
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;

public static class Host
{
	// Where the objects that CUIManager's fields name stand: each row's first object holds the rest.
	// uiCamera stands in UI Root; the upgrade buttons and their labels stand in popWnd.
	static readonly string[][] layout = {
		new[] { "uiCamera", "titleUI", "gameUI", "popWnd", "optionWnd", "lowModeWnd", "clearBonus", "offlineBonusWnd", "guideLowMode" },
		new[] { "gameUI", "curGoldTxt", "goldPerSecTxt", "stageTxt", "prevStageBtn", "nextStageBtn", "stageClearMsg", "touchMsg", "upgadeWndBtn", "moreGameBtn", "OnStateBtn", "OffStateBtn", "gaugeStage" },
		new[] { "gaugeStage", "gaugeSpr" },
		new[] { "lowModeWnd", "lowModeGaugeKill", "playerKillCnt", "enemyKillCnt", "lowModeGaugeUnit", "playerUnitCnt", "enemyUnitCnt" },
		new[] { "clearBonus", "clearBonusGold" },
		new[] { "offlineBonusWnd", "offlineGoldBonus", "offlineExpBonus" },
	};
	// Windows that the scene holds closed until a script opens them.
	static readonly string[] closed = { "clearBonus", "offlineBonusWnd", "guideLowMode" };
	static readonly string[] pieces = { "pawn", "castle", "bishop", "knight", "queen", "king", "castle2", "thorn", "bomb", "pawn2" };

	/// <summary>Clears the scene, builds the first one and registers "game"; nothing plays until a frame runs.</summary>
	public static CUIManager Start()
	{
		foreach (GameObject root in GameObject.roots) UnityEngine.Object.DestroyImmediate(root);
		Application.hasQuit = false;

		var uiRoot = new GameObject("UI Root");
		CUIManager ui = uiRoot.AddComponent<CUIManager>();
		var objects = new Dictionary<string, GameObject>();
		foreach (FieldInfo f in typeof(CUIManager).GetFields())
		{
			if (f.FieldType != typeof(GameObject) && !f.FieldType.IsSubclassOf(typeof(Component))) continue;
			var go = new GameObject(f.Name);
			objects[f.Name] = go;
			object value = go;
			if (f.FieldType == typeof(UILabel)) value = go.AddComponent<UILabel>();
			else if (f.FieldType == typeof(UISprite)) value = go.AddComponent<UISprite>();
			else if (f.Name.Contains("auge")) go.AddComponent<UISlider>();
			else if (f.Name.StartsWith("btn") || f.Name.EndsWith("Btn")) go.AddComponent<UIButton>();
			f.SetValue(ui, value);
		}
		foreach (var named in objects)
		{
			string[] row = layout.FirstOrDefault(r => Array.IndexOf(r, named.Key) > 0);
			named.Value.transform.parent = row != null ? objects[row[0]].transform : named.Key == "uiCamera" ? uiRoot.transform : objects["popWnd"].transform;
			if (closed.Contains(named.Key)) named.Value.SetActive(false);
		}

		ui.eft = Prefab("eft");
		ui.eft.AddComponent<CEft>();
		ui.eft.AddComponent<UILabel>();
		ui.chest = Prefab("chest");
		ui.chest.AddComponent<CChest>();
		ui.chestBonus = Prefab("chestBonus");
		CChestBonus bonus = ui.chestBonus.AddComponent<CChestBonus>();
		bonus.Wnd = ui.chestBonus;
		string[] rewards = { "rewardGold", "rewardGoldBoost", "rewardExpBoost" };
		for (int i = 0; i != 3; ++i)
			(bonus.obj[i] = new GameObject(rewards[i])).transform.parent = ui.chestBonus.transform;
		bonus.getGold = new GameObject("getGold").AddComponent<UILabel>();
		bonus.getGold.transform.parent = bonus.obj[0].transform;

		Application.levels["game"] = () =>
		{
			var cam = new GameObject("Main Camera") { tag = "MainCamera" };
			cam.transform.position = new Vector3(0, 10, -4);
			cam.AddComponent<Camera>();
			CUnitManager units = cam.AddComponent<CUnitManager>();
			cam.AddComponent<CGame>();
			new GameObject("ADManager").AddComponent<CADManager>();
			for (int i = 0; i != 10; ++i)
			{
				units.playerObject[i] = Unit(pieces[i], "Player");
				units.enemyObject[i] = Unit("enemy_" + pieces[i], "Enemy");
			}
			units.effectObject = Enum.GetNames(typeof(enumEffect)).Select(n => Prefab(n)).ToArray();
		};
		return ui;
	}

	static GameObject Prefab(string name, string tag = "Untagged")
	{
		return new GameObject(name) { tag = tag, isPrefab = true };
	}

	static GameObject Unit(string name, string tag)
	{
		GameObject unit = Prefab(name, tag);
		unit.AddComponent<CUnitAI>();
		unit.AddComponent<Renderer>();
		return unit;
	}

	/// <summary>Plays that many game seconds, at fps frames a second, or until the game quits.</summary>
	public static void Run(float seconds, int fps = 60)
	{
		for (int n = (int)Math.Round(seconds * fps); n > 0 && !Application.hasQuit; --n)
			Application.RunFrame(1f / fps);
	}

	public static void Execute(string line)
	{
		string[] w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		if (w.Length == 0) return;
		switch (w[0])
		{
		case "run":
			Run(float.Parse(w[1], CultureInfo.InvariantCulture), w.Length > 2 ? int.Parse(w[2]) : 60);
			break;
		case "tap":
			Input.mousePosition = new Vector3(float.Parse(w[1], CultureInfo.InvariantCulture), float.Parse(w[2], CultureInfo.InvariantCulture), 0);
			Input.tapped = true;
			Run(1f / 60);
			break;
		case "click":
			GameObject target = GameObject.Find(w[1]);
			if (target == null) { Console.WriteLine("nothing named " + w[1]); break; }
			UICamera.hoveredObject = target;
			target.SendMessage(w.Length > 2 ? w[2] : "OnClick");
			Run(1f / 60);
			UICamera.hoveredObject = null;
			break;
		case "back":
			Input.backPressed = true;
			Run(1f / 60);
			break;
		case "answer":
			AndroidDialog.Answer(w[1] == "yes" ? AndroidDialogResult.YES : AndroidDialogResult.NO);
			break;
		case "pause":
		case "resume":
			Application.Pause(w[0] == "pause");
			break;
		case "show":
			Console.Write(Show());
			break;
		default:
			Console.WriteLine("unknown command: " + line);
			break;
		}
	}

	/// <summary>The screen as text: each active object with its label, button or gauge, then the volume and the units.</summary>
	public static string Show()
	{
		var s = new StringBuilder();
		foreach (GameObject root in GameObject.roots) Print(root, 0, s);
		s.AppendLine("volume " + AudioListener.volume.ToString(CultureInfo.InvariantCulture));
		s.AppendLine("units: Player " + GameObject.FindGameObjectsWithTag("Player").Length + ", Enemy " + GameObject.FindGameObjectsWithTag("Enemy").Length);
		return s.ToString();
	}

	static void Print(GameObject go, int depth, StringBuilder s)
	{
		if (!go.activeSelf || go.tag == "Player" || go.tag == "Enemy") return;
		s.Append(' ', depth * 2).Append(go.name);
		UILabel label = go.GetComponent<UILabel>();
		if (label != null) s.Append(": \"").Append(label.text).Append('"');
		UIButton button = go.GetComponent<UIButton>();
		if (button != null) s.Append(button.isEnabled ? " [enabled]" : " [disabled]");
		UISlider slider = go.GetComponent<UISlider>();
		if (slider != null) s.Append(" = ").Append(slider.value.ToString("0.00", CultureInfo.InvariantCulture));
		s.AppendLine();
		for (int i = 0; i != go.transform.childCount; ++i) Print(go.transform.GetChild(i).gameObject, depth + 1, s);
	}

	static void Main()
	{
		Start();
		string line;
		while (!Application.hasQuit && (line = Console.ReadLine()) != null) Execute(line);
		if (Application.hasQuit) Console.WriteLine("The game quit.");
	}
}
