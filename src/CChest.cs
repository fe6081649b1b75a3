using UnityEngine;

/// <summary>
/// A chest on the screen: gone once its life has passed; a tap opens the chest bonus and removes it.
/// </summary>
public class CChest : MonoBehaviour {

	public void SetLifeTime(float lifeTime) {
		Destroy(gameObject, lifeTime);
	}

	// NGUI sends this on a tap.
	void OnClick() {
		CUIManager ui = GameObject.Find("UI Root").GetComponent(typeof(CUIManager)) as CUIManager;
		ui.OpenChestBonus();
		Destroy(gameObject);
	}
}
