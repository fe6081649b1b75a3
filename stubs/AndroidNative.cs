// Stand-in for the Android Native plug-in, which can't be had here: its event dispatcher, which the
// ads stand-in shares, and the device's dialog, printed and answered by the host.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnionAssets.FLE
{
	public class CEvent
	{
		public object dispatcher;
		public object data;
	}

	public class EventDispatcher
	{
		readonly List<KeyValuePair<string, Delegate>> listeners = new List<KeyValuePair<string, Delegate>>();

		public void addEventListener(string eventName, Action handler) { listeners.Add(new KeyValuePair<string, Delegate>(eventName, handler)); }
		public void addEventListener(string eventName, Action<CEvent> handler) { listeners.Add(new KeyValuePair<string, Delegate>(eventName, handler)); }

		public void removeEventListener(string eventName, Action<CEvent> handler)
		{
			int i = listeners.FindIndex(l => l.Key == eventName && Equals(l.Value, handler));
			if (i >= 0) listeners.RemoveAt(i);
		}

		public void dispatch(string eventName, object data = null)
		{
			var e = new CEvent { dispatcher = this, data = data };
			foreach (var l in listeners.Where(l => l.Key == eventName).ToArray())
			{
				if (l.Value is Action) ((Action)l.Value)();
				else ((Action<CEvent>)l.Value)(e);
			}
		}
	}
}

public enum AndroidDialogResult { YES, NO }

public class AndroidDialog : UnionAssets.FLE.EventDispatcher
{
	static AndroidDialog open;

	public static AndroidDialog Create(string title, string message)
	{
		Console.WriteLine("Dialog: " + title + " " + message + " (answer yes or no)");
		return open = new AndroidDialog();
	}

	/// <summary>host: the player's answer to the open dialog, handed on as "complete".</summary>
	public static void Answer(AndroidDialogResult result)
	{
		AndroidDialog dialog = open;
		open = null;
		if (dialog != null) dialog.dispatch("complete", (int)result);
	}
}
