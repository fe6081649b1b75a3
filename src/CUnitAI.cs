/*
 * Drives one combat unit. SetInfo takes stats from the Define.unitInfo row for the unit type, and
 * Update runs a search, run and attack state machine against units with the opposing tag.
 * SetDamage lowers life, and on death it awards gold and kills for enemy units or counts a loss
 * for player units, then destroys the object. A unit given a positive lifeTimer destroys itself
 * when the timer runs out, and SetVisible hides every child renderer in low option mode.
 */
using System;
using UnityEngine;

public class CUnitAI : MonoBehaviour {
	protected enum mode {
		search  = 0,
		run		= 1,
		attack	= 2,
	}
	
	protected mode _mode;
	protected float time;
	private float lifeTimer;

	private int unitType = 0;
	private GameObject target;
	private CUnitManager unitManager;
	
	/// <summary>
	/// Defaults until SetInfo replaces them with table values; multi scales life, attack and size.
	/// </summary>
	protected float speed = 1, life = 3, atk = 1, multi = 1;
	bool isPlayer = true;
	
	// Use this for initialization
	void Start () {
		GameObject mainCam;
		mainCam = GameObject.Find ("Main Camera");
		// The manager found on the object named Main Camera handles stage advance and effects.
		unitManager = mainCam.GetComponent(typeof(CUnitManager)) as CUnitManager;
		
		SetVisible();
	}
	
	public void SetDamage(float damage) {
		// A unit can be hit again in the frame it dies, before destruction completes; it is
		// already dead then, so its rewards are granted once.
		if (life <= 0) return;
		life -= damage;
		
		if (life <= 0) {
			// statistic work :)
			if (isPlayer == false) {
				if( PlayerStat.goldBonusTime > 0.0f )
				{
					// Stage scaling is applied before the cast. With upgradeLevel[2] 1, type 0
					// (gold 1) and curStage 3, the reward is 1*10*1*2 = 20, or 200 under the gold
					// bonus.
					PlayerStat.curGold += ( (ulong)(PlayerStat.upgradeLevel[2] * 10 * Define.unitInfo[unitType, 3] * (1 + PlayerStat.curStage / 3.0f) ) * 10 );
				}
				else
				{
					PlayerStat.curGold += ( (ulong)(PlayerStat.upgradeLevel[2] * 10 * Define.unitInfo[unitType, 3] * (1 + PlayerStat.curStage / 3.0f) ) );
				}

				if( PlayerStat.expBonusTime > 0.0f )
				{
					// Under the experience bonus, each kill counts ten toward the stage
					// requirement.
					PlayerStat.curKill += 10;
				}
				else
				{
					PlayerStat.curKill += 1;
				}
				PlayerStat.playerKillPerSec += (int)Define.unitInfo[unitType, 3];
				
				// Kills advance the stage only while playing the furthest stage reached.
				if( PlayerStat.curStage == PlayerStat.maxStage )
				{
					if( PlayerStat.GetNeedKill() <= PlayerStat.curKill )
						unitManager.CanNextStage();
				}
			} else {
				PlayerStat.enemyKillPerSec += (int)Define.unitInfo[unitType, 3];
			}

			DestroyObject(this.gameObject);
		}
	}
	
	public void SetInfo(bool _isPlayer, int _unitType, float _multi=1, float _lifeTimer = -1) {
		isPlayer = _isPlayer;
		unitType = _unitType;
		speed = Define.unitInfo[unitType, 0];
		life = Define.unitInfo[unitType, 1];
		atk = Define.unitInfo[unitType, 2];
		multi = _multi;
		lifeTimer = _lifeTimer;

		//hp boost
		if( !isPlayer ) {
			// Enemies get +2 life and +2 attack before the multiplier is applied.
			life += 2;
			atk += 2;
        }
		// hmulti equals multi, while size grows by only 30% of the excess: multi 3 triples life
		// and attack and gives scale 1.6.
		float hmulti = 1 + ( multi-1 ) * 1;
		life *= hmulti;
		atk *= hmulti;

		//size boost
		float smulti = 1 + ( multi-1 ) * 0.3f;
		this.transform.localScale = new Vector3(smulti,smulti,smulti);
	}
	
	public int GetUnitType() { return unitType; }
	public void SetVisible() {
		// low level info calc
		bool r = true;
		switch( CGameManager.optionMode )
		{
		case enumOptionMode.OPTION_MODE_HIGH:
			r = true;
			break;
		
			case enumOptionMode.OPTION_MODE_LOW:
				r = false;
				break;
		}

		Renderer[] rd = this.gameObject.GetComponentsInChildren<Renderer>();
		int i;
		for( i=0;i != rd.Length; ++i )
		{
			rd[i].enabled = r;
		}
	}

	// Update is called once per frame
	void Update () {
		if( lifeTimer > 0 ) {
			lifeTimer -= Time.deltaTime;
			if( lifeTimer <= 0 )
			{
				DestroyObject(this.gameObject);
				return;
			}
		}

		// A unit searching with no opposing units stays in search and retries on the next frame.
		if (_mode == mode.search) {
			string tag;
			if( isPlayer ) 
				tag = "Enemy";
			else
				tag = "Player";
			GameObject[] units = GameObject.FindGameObjectsWithTag(tag);
			if( units.Length <= 0 ) return;
			target = units[ UnityEngine.Random.Range(0, units.Length) ];
			_mode = mode.run;
		} else if (_mode == mode.run) {
			if (target == null) // target destroyed.
			{
				_mode = mode.search;
				return;
			}
			Vector3 v = Vector3.Normalize(target.transform.position - transform.position);
			v *= speed;
			Vector3 p = transform.position;
			p += v * Time.deltaTime;
			transform.position = p;
			// Within 0.5 units it switches to attack, with a 0.2 s wind-up.
			if (Vector3.Distance(target.transform.position, transform.position) < 0.5f) {
				_mode = mode.attack;
				time = 0.2f;
			}
			
			Quaternion rot = Quaternion.LookRotation(v, Vector3.up);
			transform.rotation = rot;
		} else if (_mode == mode.attack) {
			if (target == null) // target destroyed.
			{
				_mode = mode.search;
				return;
			}
			time -= Time.deltaTime;
			// After the wind-up it strikes once and returns to run; if still in range, the next
			// frame starts another wind-up.
			if (time < 0) {
				_mode = mode.run;
				CUnitAI destAI = target.GetComponent(typeof(CUnitAI)) as CUnitAI;
				if (destAI != null) {
					// Type 8 spawns a bomb effect (scale 8, 0.5 s), damages every opposing unit
					// within 0.8 units and then destroys itself.
					if (unitType == 8) // bomb!!
					{
						GameObject[] units;
						if( isPlayer ) {
							units = GameObject.FindGameObjectsWithTag("Enemy");
							unitManager.CreateEffect(this.transform.position, enumEffect.bomb_p, 8, 0.5f );
						} else {
							units = GameObject.FindGameObjectsWithTag("Player");
							unitManager.CreateEffect(this.transform.position, enumEffect.bomb_e, 8, 0.5f );
						}
						foreach( GameObject go in units )
						{
							if( Vector3.Distance(transform.position, go.transform.position) < 0.8f )
							{
								destAI = go.GetComponent(typeof(CUnitAI)) as CUnitAI;
								destAI.SetDamage(atk);
							}
						}
						DestroyObject(this.gameObject);
					} else {
						destAI.SetDamage(atk);
						// Hitting a type 7 unit also deals the attacker's own attack back to
						// itself.
						if( destAI.GetUnitType() == 7 )
						{
							this.SetDamage(atk);
						}
					}
				}
			}
		}
	}
}
