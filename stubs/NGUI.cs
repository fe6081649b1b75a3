// Stand-in for the NGUI interface kit, which can't be had here: only the widgets' members that the
// scripts of src/ set, kept as plain values that the host prints.
using UnityEngine;

public class UILabel : Component
{
	public string text = "";
	public Color color = new Color(1f, 1f, 1f, 1f);
}

public class UISprite : Component
{
	public Color color = new Color(1f, 1f, 1f, 1f);
}

public class UISlider : Component
{
	public float value;
}

public class UIButton : Component
{
	public bool isEnabled = true;
}

public static class UICamera
{
	/// <summary>The UI object under the tap, set by the host; null on the battle field.</summary>
	public static GameObject hoveredObject;
}
