/*
 * Runs the battlefield each frame. It may roll a reward chest, autosaves every 10 seconds and
 * smooths the low-mode gauges. It spawns units on touch and once per second tops up player and
 * enemy units to their target counts. Player targets come from upgrade levels through
 * Define.unitUpgradeIdx, and enemy targets from BuildEnemyUnits for the current stage. Player
 * units spawn around x -4 to -4.5 and enemies around x 4 to 4.5, over z 0 to -8.
 */
using UnityEngine;

public enum enumEffect : uint
{
	touch0 = 0,
	touch1,
	touch2,
	touch3,
	touch4,
	bomb_p,
	bomb_e,
}

public class CUnitManager : MonoBehaviour {
    /// <summary>
    /// Prefabs indexed by unit type 0-9; index 0 also serves touch spawns.
    /// </summary>
    public GameObject[] playerObject = new GameObject[10];
    public GameObject[] enemyObject = new GameObject[10];
    /// <summary>
    /// Indexed by the enumEffect value cast to int in CreateEffect.
    /// </summary>
    public GameObject[] effectObject = new GameObject[2];
	
	// Use this for initialization
	void Start () {
		GameObject uiRoot = GameObject.Find("UI Root");
		uiManager = uiRoot.GetComponent(typeof(CUIManager)) as CUIManager;
		
		PlayerStat.load();
		
		BuildEnemyUnits();

		uiManager.SetStage();
	}
	
	float lowInfoTimer = 0;
	CUIManager uiManager;
	GameObject[] pgo = null;
	GameObject[] ego = null;
	double curPlayerKillGauge;
	double curEnemyKillGauge;
	double tarPlayerKillGauge;
	double tarEnemyKillGauge;
	double curPlayerUnitGauge;
	double curEnemyUnitGauge;
	double tarPlayerUnitGauge;
	double tarEnemyUnitGauge;
	/// <summary>
	/// Once per second it takes and clears the kill-per-second counters and the unit counts from
	/// createUnitProc. Every frame each shown gauge moves 10% toward its target: 0 toward 50 shows
	/// 5, then 9.5.
	/// </summary>
	void lowInfoProc() {
		lowInfoTimer += Time.deltaTime;
		if( lowInfoTimer > 1 )
		{
			// Until createUnitProc fills pgo and ego, the timer keeps growing and the gauges keep
			// easing toward their last targets.
			if( pgo == null || ego == null ) return;
			lowInfoTimer -= 1;

			tarPlayerKillGauge = PlayerStat.playerKillPerSec;
			tarEnemyKillGauge = PlayerStat.enemyKillPerSec;
			
			PlayerStat.enemyKillPerSec = 0;
			PlayerStat.playerKillPerSec = 0;
			
			tarPlayerUnitGauge = pgo.Length;
			tarEnemyUnitGauge = ego.Length;
		}
		curPlayerKillGauge += (tarPlayerKillGauge - curPlayerKillGauge) * 0.1f;
		curEnemyKillGauge += (tarEnemyKillGauge - curEnemyKillGauge) * 0.1f;
		
		curPlayerUnitGauge += (tarPlayerUnitGauge - curPlayerUnitGauge) * 0.1f;
		curEnemyUnitGauge += (tarEnemyUnitGauge - curEnemyUnitGauge) * 0.1f;
		
		uiManager.setLowModeGaugeKill(curPlayerKillGauge, curEnemyKillGauge);
		uiManager.setLowModeGaugeUnit(curPlayerUnitGauge, curEnemyUnitGauge);
	}
	
	void touchProc() {
		if (Input.GetMouseButtonDown(0)) {
			if( UICamera.hoveredObject == null ) // not ui item.
			{
				float x, z;
				int i;
				int touchCount = 0;
				int stackCount = 0;
				// Each touch spawns one player and one enemy unit, plus one more of each per level
				// of upgrade 1.
				for( i=0;i != PlayerStat.upgradeLevel[1] + 1; ++i )
				{
					Vector2 position = Input.mousePosition;
			    	Ray ray = Camera.main.ScreenPointToRay (position);
			    	RaycastHit hit;
			    	Physics.Raycast(ray, out hit);
					
					GameObject playerInst = (GameObject)Instantiate(playerObject[0], hit.point, Quaternion.Euler(0, 0, 0));
					CUnitAI playerAI = playerInst.GetComponent(typeof(CUnitAI)) as CUnitAI;
					
					// The floor of touchMulti plus one, capped at 5, becomes the touched unit's
					// multiplier. touchMulti 2.3 gives multiplier 3 and stackCount 2.
					float touchMulti = Mathf.Floor(PlayerStat.touchMulti) + 1;
					if( touchMulti > 5 ) touchMulti = 5;
					if( PlayerStat.touchMulti > 4 ) PlayerStat.touchMulti = 4;
					// Touch units last 15 seconds; the matching enemy has multiplier 1.
					playerAI.SetInfo(true, 0, touchMulti, 15);
					stackCount = (int)touchMulti - 1;
					
					x = UnityEngine.Random.Range(4000, 4500) / 1000.0f;
					z = UnityEngine.Random.Range(0, -8000) / 1000.0f;
					GameObject enemyInst = (GameObject)Instantiate(enemyObject[0], new Vector3(x, 0.1f, z), Quaternion.Euler(0, 0, 0));
					CUnitAI enemyAI = enemyInst.GetComponent(typeof(CUnitAI)) as CUnitAI;
					enemyAI.SetInfo(false, 0, 1.0f, 15);
					
					touchCount++;
				}
				
				uiManager.touchEvent(touchCount.ToString(), stackCount);
				
				if( CGameManager.isFirstTouch == false && CGameManager.isTitleMode == false )
				{
					CGameManager.isFirstTouch = true;
				}

				// Each tap adds 0.1, and every frame touchMulti decays by a third per second down
				// to 0.
				PlayerStat.touchMulti += 0.1f;
			}
		}
		
		PlayerStat.touchMulti -= (Time.deltaTime / 3);
		
		if( PlayerStat.touchMulti < 0 ) PlayerStat.touchMulti = 0;
	}
	
	float unitCreateTimer = 1;
	
	void createUnitProc() {
		if( unitCreateTimer > 0 ) {
			unitCreateTimer -= Time.deltaTime;
			return;
		} else {
			unitCreateTimer = 1;
			pgo = GameObject.FindGameObjectsWithTag("Player");
			ego = GameObject.FindGameObjectsWithTag("Enemy");
			
			float x, z;
			int i;
			
			// For each of the 10 unit types, it counts live units and spawns the shortfall.
			for( i=0; i != 10; ++i )
			{
				int uc = 0;
				int j;
				for( j=0; j != pgo.Length; ++j )
				{
					CUnitAI ai = pgo[j].GetComponent(typeof(CUnitAI)) as CUnitAI;
					if( ai == null ) continue;
					if( ai.GetUnitType() == i ) {
						uc ++;
					}
				}
				
				// For type 0 the count is lowered by 10, so the target is upgrade level plus 10.
				// Level 2 with 5 alive gives uc -5 and spawns 7, for 12 units.
				if( i == 0 ) uc -= 10;
				
				if( PlayerStat.upgradeLevel[Define.unitUpgradeIdx[i]] > uc ) {
					int k = (int)PlayerStat.upgradeLevel[Define.unitUpgradeIdx[i]] - uc;
					for( j=0; j != k; ++j )
					{
						x = UnityEngine.Random.Range(-4000, -4500) / 1000.0f;
						z = UnityEngine.Random.Range(0, -8000) / 1000.0f;
						
						GameObject playerInst = (GameObject)Instantiate(playerObject[i], new Vector3(x, 0.1f, z), Quaternion.Euler(0, 0, 0));
						CUnitAI playerAI = playerInst.GetComponent(typeof(CUnitAI)) as CUnitAI;
						
						float mlt = 1;
						float mlpr = PlayerStat.upgradeLevel[14] * 0.01f; // powerup++
						// Each spawned unit has an upgradeLevel[14] percent chance of multiplier
						// 3; level 5 gives 5%.
						if( UnityEngine.Random.value < mlpr ) {
							mlt = 3;
						}
						playerAI.SetInfo(true, i, mlt);
					}
				}
				
				uc = 0;
				
				for( j = 0; j != ego.Length; ++j )
				{
					CUnitAI ai = ego[j].GetComponent(typeof(CUnitAI)) as CUnitAI;
					if( ai == null ) continue;
					if( ai.GetUnitType() == i )
					{
						uc++;
					}
				}
				
				if( enemyUnits[i] > uc ) {
					int k = enemyUnits[i] - uc;
					for( j=0; j != k; ++j )
					{
						x = UnityEngine.Random.Range(4000, 4500) / 1000.0f;
						z = UnityEngine.Random.Range(0, -8000) / 1000.0f;
						
						GameObject enemyInst = (GameObject)Instantiate(enemyObject[i], new Vector3(x, 0.1f, z), Quaternion.Euler(0, 0, 0));
						CUnitAI enemyAI = enemyInst.GetComponent(typeof(CUnitAI)) as CUnitAI;
						
						enemyAI.SetInfo(false, i);
					}
				}
			}
		}
	}
	
	// analize stage.
	public void BuildEnemyUnits() {
		//1 stage == 3units
		int i;
		for( i = 0; i != 10; ++i ) {
			// Type i appears from stage 7i+1. It starts at 10 units for type 0 and 3 otherwise,
			// gains 3 per later stage and caps at 50. At stage 10, type 0 gets 37, type 1 gets 9
			// and type 2 gets 0.
			int level = (int)PlayerStat.curStage - i * 7 ;
			if( level <= 0 ) {
				enemyUnits[i] = 0;
			} else {
				if( i == 0 ) {
					enemyUnits[i] = 10;
				} else {
					enemyUnits[i] = 3;
				}
				int j;
				for( j = 0; j != level-1; ++j ) {
					enemyUnits[i] += 3;
				}
				if( enemyUnits[i] >= 50 ) {
					enemyUnits[i] = 50;
				}
			}
		}
		
		string s = string.Empty;
		
		for( i = 0; i != 10; ++i ) {
			s += string.Format("enemyUnit[{0}] = {1}", i, enemyUnits[i] );
		}
		
		Debug.Log( s );
	}
	
	int[] enemyUnits = new int[10];
	
	float saveTimer = 10;
	void SaveTimerProc() {
		saveTimer -= Time.deltaTime;
		if( saveTimer < 0 ) {
			saveTimer = 10;
			
			PlayerStat.Save();
		}
	}

	float chestTime = 5;
	float chestRate = 0.05f; // 5%...
	
	// Update is called once per frame
	void Update () {
		// Nothing runs until both first prefabs are assigned.
		if( playerObject[0] == null ) return;
		if( enemyObject[0] == null ) return;
		
		{
			chestTime -= Time.deltaTime;
			if( chestTime <= 0 )
			{
				// After the first 5 s, every 10 s there is a 5% chance of a chest at a random UI
				// position that lives 10.
				chestTime = 10;
				if( UnityEngine.Random.value <= chestRate )
					uiManager.CreateChest( 
						new Vector2(UnityEngine.Random.Range(-264, 264), UnityEngine.Random.Range(-444, 444)),
					    10);
			
			}
		}
		
		SaveTimerProc();
		
		// low info proc
		lowInfoProc();
		
		//touch
		touchProc();
		
		//unit
		createUnitProc();
		
		// The stage gauge shows kill progress only on the furthest stage; otherwise it is full.
		if( PlayerStat.curStage == PlayerStat.maxStage )
			uiManager.setStageGauge(PlayerStat.curKill, PlayerStat.GetNeedKill() );
		else
			uiManager.setStageGauge(1, 1 );
  }
	
	public void CanNextStage() {
		PlayerStat.maxStage = PlayerStat.curStage + 1;
		// Subtracts the requirement so surplus kills carry toward the next stage.
		PlayerStat.curKill -= PlayerStat.GetNeedKill();
		uiManager.ShowBottomText("123", true);
		uiManager.SetStage();
		CGameManager.isAbleClearBonus = true;
	}
	
	public void CreateEffect(Vector3 pos, enumEffect effect, float scale = 1, float time = 1 )
	{
		GameObject effectInstance = (GameObject)Instantiate(effectObject[(int)effect], pos, Quaternion.identity);
		if(effectInstance)
		{
			effectInstance.transform.localScale = new Vector3(scale, scale, scale);
			// The effect is removed after time seconds.
			Destroy(effectInstance, time);
		}
	}
}
