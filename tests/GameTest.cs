using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test plays a new game through the example's scenes, with a save file of its own.</summary>
public abstract class GameTest : IDisposable
{
	protected readonly CUIManager ui;
	protected readonly StringWriter output = new StringWriter();
	readonly TextWriter console = Console.Out;

	// The statics as a fresh start of the app has them, taken before any test plays.
	static readonly FieldInfo[] statics = new[] { typeof(PlayerStat), typeof(CGameManager), typeof(CGame) }
		.SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic)).Where(f => !f.IsLiteral).ToArray();
	static readonly object[] fresh = statics.Select(f => Copy(f.GetValue(null))).ToArray();

	static object Copy(object value)
	{
		return value is Array ? ((Array)value).Clone() : value is IList ? Activator.CreateInstance(value.GetType()) : value;
	}

	/// <summary>A new player and new flags, as on a fresh start of the app.</summary>
	protected static void FreshStatics()
	{
		for (int i = 0; i != statics.Length; ++i) statics[i].SetValue(null, Copy(fresh[i]));
	}

	protected GameTest()
	{
		FreshStatics();
		PlayerPrefs.path = Path.GetTempFileName();
		Console.SetOut(output);
		ui = Host.Start();
	}

	public void Dispose()
	{
		Console.SetOut(console);
		File.Delete(PlayerPrefs.path);
	}

	protected static void Run(float seconds, int fps = 60) { Host.Run(seconds, fps); }
	protected static GameObject[] Units(string tag) { return GameObject.FindGameObjectsWithTag(tag); }
	protected static CUnitManager UnitManager() { return GameObject.Find("Main Camera").GetComponent<CUnitManager>(); }

	/// <summary>A unit of that type put on the field at (x, z), as CUnitManager spawns one.</summary>
	protected static CUnitAI Place(bool player, int type, float x, float z = -4)
	{
		CUnitManager units = UnitManager();
		var unit = (GameObject)UnityEngine.Object.Instantiate((player ? units.playerObject : units.enemyObject)[type], new Vector3(x, 0.1f, z), Quaternion.identity);
		CUnitAI ai = unit.GetComponent<CUnitAI>();
		ai.SetInfo(player, type);
		return ai;
	}
}
