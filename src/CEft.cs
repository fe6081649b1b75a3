using UnityEngine;

/// <summary>
/// Touch effect of the low detail mode: shows the tap count, coloured by strength, at the tap, then
/// removes itself.
/// </summary>
public class CEft : MonoBehaviour {
	public float lifeTime = 1f;

	// Use this for initialization
	void Start () {
		CUIManager ui = GameObject.Find("UI Root").GetComponent(typeof(CUIManager)) as CUIManager;
		transform.position = ui.mousePos;
		Destroy(gameObject, lifeTime);
	}

	public void setText(string text) {
		GetComponent<UILabel>().text = text;
	}

	public void setColor(Color color) {
		GetComponent<UILabel>().color = color;
	}
}
