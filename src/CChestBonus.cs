/*
 * Shows one of three chest rewards and applies it to PlayerStat: gold scaled by stage, or a
 * 30-second gold or experience bonus.
 */
using UnityEngine;

public class CChestBonus : MonoBehaviour {
	public GameObject Wnd;
	public UILabel getGold;

	public GameObject[] obj = new GameObject[3];

	// Use this for initialization
	void Start () {
	}
	public void SetActive(bool flag)
	{
		this.gameObject.SetActive(flag);
	}

	/// <summary>
	/// Hides every reward object first, so an idx outside 0 to 2 leaves all hidden and grants
	/// nothing.
	/// </summary>
	public void setIndex(int idx) {
		for(int i = 0; i < 3; i++)
		{
			obj[i].SetActive(false);
		}
		if(idx ==0) {
			obj[0].SetActive(true);

			// Integer Random.Range excludes its maximum, so at stage 2 the gold is 100000 to
			// 299999.
			ulong numGold = (ulong)(UnityEngine.Random.Range(PlayerStat.curStage*50000, PlayerStat.curStage*150000));
			PlayerStat.curGold += numGold;
			getGold.text = numGold.ToString("#,##0");
		}
		if(idx ==1) {
			obj[1].SetActive(true);
			PlayerStat.goldBonusTime = 30f;
		}
		if(idx ==2) {
			obj[2].SetActive(true);
			PlayerStat.expBonusTime = 30f;
		}
	}

	// Update is called once per frame
	void Update () {
	}
	private void closeWnd(){
		Destroy (Wnd);
	}
}
