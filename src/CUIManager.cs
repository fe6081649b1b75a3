/*
 * Keeps a NGUI heads-up display in step with the static game state in CGameManager and PlayerStat.
 * Start keeps the object alive across scene loads and loads the "game" scene. After that, Update
 * polls the shared flags every frame: it switches from the title to the game UI, refreshes the
 * gold text, applies mute, and redraws the price, level and enabled state of each upgrade button.
 * Other code pushes events through the public setters: stage and battle gauges, offline and clear
 * bonus windows, chests and touch effects. The timed windows are closed by countdown fields that
 * Update decrements.
 */
using System;
using System.Xml.Serialization;
using System.Resources;

using UnityEngine;

public class CUIManager : MonoBehaviour 
{
	public GameObject uiCamera = null;
	
	public GameObject titleUI = null;
	public GameObject gameUI = null;
	/// <summary>
	/// Seconds the title screen stays up on the first pass; Update sets it back to 4 after each
	/// title pass or skip.
	/// </summary>
	public float titleTime =5f;
    public UILabel curGoldTxt = null;
	public UILabel goldPerSecTxt = null;
	public UILabel stageTxt = null;
	public GameObject prevStageBtn = null;
	public GameObject nextStageBtn = null;
	public GameObject stageClearMsg = null;
	public GameObject touchMsg = null;
	public GameObject popWnd = null;

	public GameObject upgadeWndBtn = null;
	public GameObject moreGameBtn = null;

	public GameObject optionWnd = null;

	public GameObject OnStateBtn = null;
	public GameObject OffStateBtn = null;

	public GameObject lowModeWnd = null;
    public GameObject lowModeGaugeKill = null;
    public UILabel playerKillCnt = null;
    public UILabel enemyKillCnt = null;
    public GameObject lowModeGaugeUnit = null;
    public UILabel playerUnitCnt = null;
    public UILabel enemyUnitCnt = null;

    public GameObject clearBonus = null;
    public UILabel clearBonusGold = null;
	/// <summary>
	/// Seconds left before the clear bonus panel hides. Update counts it down only while
	/// CGameManager.isActiveClearBonusWnd is set, and setClearBonusActiveTime sets it back to 4.
	/// </summary>
	private float clearBonusActiveTime = 4f;

	//버튼들
	public GameObject btnOffline = null;
	/// <summary>
	/// Each upgrade has a button, a price label and a level label. disableUpgradeBtn packs them
	/// into arrays whose order must match the upgrade indices used by the switch in Update.
	/// </summary>
	public UILabel btnOfflinePrice = null;
	public UILabel btnOfflineLevel = null;
    public GameObject btnOfflineExp = null;
    public UILabel btnOfflinePriceExp = null;
    public UILabel btnOfflineLevelExp = null;
	public GameObject btnPowerTouch = null;
	public UILabel btnPowerTouchPrice = null;
	public UILabel btnPowerTouchLevel = null;
	public GameObject btnMoreGold = null;
	public UILabel btnMoreGoldPrice = null;
	public UILabel btnMoreGoldLevel = null;
    public GameObject btnSuperUnitChance = null;
    public UILabel btnSuperUnitChancePrice = null;
    public UILabel btnSuperUnitChanceLevel = null;
    public GameObject btnSuperUnitGrade = null;
    public UILabel btnSuperUnitGradePrice = null;
    public UILabel btnSuperUnitGradeLevel = null;
	
	
	public GameObject btnPawn = null;
	public UILabel btnPawnPrice = null;
	public UILabel btnPawnLevel = null;
	public GameObject btnCastle = null;
	public UILabel btnCastlePrice = null;
	public UILabel btnCastleLevel = null;
	public GameObject btnBishop = null;
	public UILabel btnBishopPrice = null;
	public UILabel btnBishopLevel = null;
	public GameObject btnKnight = null;
	public UILabel btnKnightPrice = null;
	public UILabel btnKnightLevel = null;
	public GameObject btnQueen = null;
	public UILabel btnQueenPrice = null;
	public UILabel btnQueenLevel = null;
	public GameObject btnKing = null;
	public UILabel btnKingPrice = null;
	public UILabel btnKingLevel = null;	
	public GameObject btnCastle2 = null;
	public UILabel btnCastle2Price = null;
	public UILabel btnCastle2Level = null;	
	public GameObject btnThorn = null;
	public UILabel btnThornPrice = null;
	public UILabel btnThornLevel = null;
	public GameObject btnBomb = null;
	public UILabel btnBombPrice = null;
	public UILabel btnBombLevel = null;
	public GameObject btnPawn2 = null;
	public UILabel btnPawn2Price = null;
	public UILabel btnPawn2Level = null;

   public GameObject gaugeStage = null;
    public UISprite gaugeSpr = null;

	public GameObject eft = null;
	public Vector2 mousePos;

	public GameObject chest = null;
	public GameObject chestBonus = null;

	public GameObject offlineBonusWnd = null;
	public UILabel offlineGoldBonus = null;
    public UILabel offlineExpBonus = null;
	/// <summary>
	/// Countdown and flag for the offline bonus window, set by SetOfflineBonusWnd and used by
	/// Update to hide the window.
	/// </summary>
	private float offlineBonusWndTime = 0f;
	private bool isActiveOfflineBonusWnd = false;

	public GameObject guideLowMode = null;

	public void SetGuideLowMode ( bool flag )
	{
		if ( flag )
		{
			guideLowMode.SetActive ( true );
		}
		else
		{
			guideLowMode.SetActive ( false );
		}
	}
	
	/// <summary>
	/// Shows the offline earnings for 4 seconds. "#,##0" groups thousands in the current culture,
	/// e.g. 1234567 shows as 1,234,567.
	/// </summary>
	public void SetOfflineBonusWnd ( ulong gold, ulong exp )
	{
		offlineBonusWnd.SetActive ( true );
        

        offlineGoldBonus.text = gold.ToString("#,##0");
        offlineExpBonus.text = exp.ToString("#,##0");
		

		offlineBonusWndTime = 4f;
		isActiveOfflineBonusWnd = true;
	}

	public void setStageGauge(double curValue, double maxValue)
	{
        UISlider gauge = gaugeStage.GetComponent<UISlider>();

        // E.g. 30 of 120 fills the slider to 0.25. With maxValue 0 the double division gives
        // infinity or NaN instead of throwing.
        double value = curValue / maxValue;
        gauge.value = (float)value;

        // The bar is tinted red while an experience bonus is running, and white otherwise.
        if ( PlayerStat.expBonusTime > 0f )
        {
            gaugeSpr.color = new Color(1f, 0f, 0f, 0.31f);
        }
        else
        {
            gaugeSpr.color = new Color(1f, 1f, 1f, 0.31f);
        }
        
	}


    public void setLowModeGaugeKill(double player, double enemy)
    {
	
        UISlider gauge = lowModeGaugeKill.GetComponent<UISlider>();

        // The player's share of the combined count, e.g. 3 player kills against 1 enemy kill fills
        // 0.75; with none on either side it stands even.
        double value = player + enemy > 0 ? player / ( player + enemy) : 0.5;
        gauge.value = (float)value;

	    playerKillCnt.text = player.ToString("#,##0");
        enemyKillCnt.text = enemy.ToString("#,##0");
    }

    public void setLowModeGaugeUnit(double player, double enemy)
    {
	
        UISlider gauge = lowModeGaugeUnit.GetComponent<UISlider>();

        // Same split as the kill gauge, e.g. 0 player units against 4 enemy units empties the bar
        // to 0.
        double value = player + enemy > 0 ? player / (player + enemy) : 0.5;
        gauge.value = (float)value;

        playerUnitCnt.text = player.ToString("#,##0");
        enemyUnitCnt.text = enemy.ToString("#,##0");
    }

    void Start()
    {
        // Passing the component keeps its whole GameObject, so the HUD and its references stay
        // alive after the scene load below.
        DontDestroyOnLoad(this);
        Application.LoadLevel("game");

		titleUI.SetActive(true);
        gameUI.SetActive(false);

		// Hides the stage clear message; ShowBottomText only uses the show flag.
		ShowBottomText("123", false);

		optionWnd.SetActive(false);


		// Sets the low-mode window once at startup; Update then re-applies the same rule every
		// frame.
		if ( CGameManager.optionMode == enumOptionMode.OPTION_MODE_LOW )
		{
			lowModeWnd.SetActive(true);
		}
		else
		{
			lowModeWnd.SetActive(false);
		}
	}

	/// <summary>
	/// Spawns a text effect only in low mode. stat 0 to 4 picks white, blue, green, yellow or red,
	/// and any other value leaves the effect's own color.
	/// </summary>
	public void touchEvent(string unitNo, int stat)
	{
        if (CGameManager.optionMode == enumOptionMode.OPTION_MODE_LOW)
        {
            mousePos = Input.mousePosition;
            GameObject newEft = (GameObject)Instantiate(eft);
            CEft cEft = (CEft)newEft.GetComponent(typeof(CEft));

            cEft.setText(unitNo);
            if (stat == 0)
            {
                cEft.setColor(new Color(1f, 1f, 1f, 1f));
            }
            if (stat == 1)
            {
                cEft.setColor(new Color(0.3f, 0.5f, 1f, 1f));
            }
            if (stat == 2)
            {
                cEft.setColor(new Color(0f, 1f, 0f, 1f));
            }
            if (stat == 3)
            {
                cEft.setColor(new Color(1f, 1f, 0.3f, 1f));
            }
            if (stat == 4)
            {
                cEft.setColor(new Color(1f, 0.3f, 0.3f, 1f));
            }
        }
	}

	/// <summary>
	/// Places the chest under the UI camera so pos is in that camera's local units. The scale is
	/// reset to 1 after parenting so the prefab's size is not distorted by the parent.
	/// </summary>
	public void CreateChest ( Vector2 pos, float lifeTime )
	{
		GameObject newChest = (GameObject)Instantiate(chest);

		newChest.transform.parent = uiCamera.transform;
		newChest.transform.localPosition = pos;
		newChest.transform.localScale = new Vector3(1f,1f,1f);

		CChest cchest = (CChest)newChest.GetComponent(typeof(CChest));

		cchest.SetLifeTime ( lifeTime );
	}
	
	public void OpenChestBonus ()
	{
		GameObject newBonus = (GameObject)Instantiate(chestBonus);
		
		newBonus.transform.parent = uiCamera.transform;
		newBonus.transform.localPosition = new Vector2 (0f,0f);
		newBonus.transform.localScale = new Vector3(1f,1f,1f);

		
        // The integer overload excludes 10, giving 0 to 9: 8 gives index 1 and 9 gives index 2
        // (10% each), and the other eight values give index 0 (80%).
        int rand = UnityEngine.Random.Range(0, 10);
		
		CChestBonus cChestBonus = (CChestBonus)newBonus.GetComponent(typeof(CChestBonus));

		if ( rand == 8 )
		{
			cChestBonus.setIndex ( 1 );
		}
		else if ( rand == 9 )
		{
			cChestBonus.setIndex ( 2 );
		}
		else
		{
			cChestBonus.setIndex ( 0 );
		}
	}
	
	/// <summary>
	/// Only swaps the sound on/off icons; the real volume is set in Update.
	/// </summary>
	void FixedUpdate()
	{
		if ( CGameManager.isMuteSound == false )
		{
			OnStateBtn.SetActive(true);
			OffStateBtn.SetActive(false);
		}
		else
		{
			OnStateBtn.SetActive(false);
			OffStateBtn.SetActive(true);
		}
	}

    // Update is called once per frame
    void Update()
    {


		if ( CGameManager.isMuteSound == true )
		{
			// Mute is applied through the global listener volume, so every audio source is
			// silenced together.
			AudioListener.volume = 0f;
		}
		else
		{
			AudioListener.volume = 1f;
		}
		
		if ( CGameManager.optionMode == enumOptionMode.OPTION_MODE_LOW )
		{
			lowModeWnd.SetActive(true);
		}
		else
		{
			lowModeWnd.SetActive(false);
		}

       // 게임모드시 처리
		if ( CGameManager.isTitleMode )
		{
			titleUI.SetActive ( true );
			gameUI.SetActive(false);

			// titleTime counts down while the title shows. The title screen ends once it reaches
			// zero, and it is then reset to 4 for the next time.
			titleTime -= Time.deltaTime;
			if ( titleTime <= 0)
			{
				CGameManager.isTitleMode = false;

				titleUI.SetActive ( false );
				gameUI.SetActive(true);

				titleTime = 4f;

				// The offline gold or experience summary appears only when the title countdown
				// finishes, and only if something was earned.
				if ( PlayerStat.offlineGainGold > 0
					|| PlayerStat.offlineGainExp > 0)
				{
					SetOfflineBonusWnd ( PlayerStat.offlineGainGold, (ulong) PlayerStat.offlineGainExp );
				}
			}
		}
		// Switches to the game UI at once and clears the flag, so the skip acts on a single frame
		// only.
		if ( CGameManager.skipTitleEvent )
		{
			titleUI.SetActive ( false );
			gameUI.SetActive ( true );

			CGameManager.skipTitleEvent = false;

			titleTime = 4f;
		}
		

        if (CGameManager.isFirstTouch)
        {
			touchMsg.SetActive ( false );
        }

        curGoldTxt.text = PlayerStat.curGold.ToString("#,##0");
		goldPerSecTxt.text = PlayerStat.goldPerSec.ToString("#,##0");

		// Gold per second turns red while a gold bonus is running.
		if ( PlayerStat.goldBonusTime > 0f)
		{
			goldPerSecTxt.color = new Vector4 (1f,0f,0f, 1f);
        }
        else
        {
			goldPerSecTxt.color = new Vector4 (1f,1f,1f, 1f);
		}

		// While the upgrade window is open, the buttons that open it and the more-games screen are
		// disabled so they cannot be stacked.
		if ( CGameManager.upgradeWnd )
		{
			popWnd.SetActive ( true );
			upgadeWndBtn.GetComponent<UIButton>().isEnabled = false;
			moreGameBtn.GetComponent<UIButton>().isEnabled = false;
		}
		else
		{
			popWnd.SetActive ( false );
			upgadeWndBtn.GetComponent<UIButton>().isEnabled = true;
			moreGameBtn.GetComponent<UIButton>().isEnabled = true;

		}

		// The offline bonus window hides itself after its 4 seconds; Update checks it each frame.
		if ( isActiveOfflineBonusWnd )
		{
			offlineBonusWndTime -= Time.deltaTime;

			if ( offlineBonusWndTime <=0 )
			{
				offlineBonusWnd.SetActive ( false );
				isActiveOfflineBonusWnd = false;
			}
		}

		// The clear bonus panel hides once its countdown runs out, and the shared flag is cleared.
		if ( CGameManager.isActiveClearBonusWnd )
		{
			clearBonusActiveTime -= Time.deltaTime;

			if ( clearBonusActiveTime <= 0 )
			{
				clearBonus.SetActive(false);
				CGameManager.isActiveClearBonusWnd = false;
			}
		}

		// upgrade button 표시
		
		for ( int i = 0; i < PlayerStat.MAX_UPGRADE; i++ )
		{
            // Writes each upgrade's price and level every frame. Upgrades 0 and 10 show level
            // times 5 as a percent (level 3 shows 15%), 14 shows the level as a percent, and 15
            // shows it with a plus sign.
            ulong needPrice = PlayerStat.getNeedUpgradePrice(i);
			
			switch ( i )
			{
			case 0 :
                btnOfflinePrice.text = needPrice.ToString("#,##0");
				btnOfflineLevel.text = (PlayerStat.upgradeLevel[i]*5)+"%";
				break;
			case 1 :
                btnPowerTouchPrice.text = needPrice.ToString("#,##0");
				btnPowerTouchLevel.text = PlayerStat.upgradeLevel[i].ToString("#,##0");
				break;
			case 2 :
                btnMoreGoldPrice.text = needPrice.ToString("#,##0");
				btnMoreGoldLevel.text = PlayerStat.upgradeLevel[i].ToString("#,##0");
				break;
			case 3 :
                btnPawnPrice.text = needPrice.ToString("#,##0");
				btnPawnLevel.text = PlayerStat.upgradeLevel[i].ToString("#,##0");
				break;
			case 4 :
                btnCastlePrice.text = needPrice.ToString("#,##0");
				btnCastleLevel.text = PlayerStat.upgradeLevel[i].ToString("#,##0");
				break;
			case 5 :
                btnBishopPrice.text = needPrice.ToString("#,##0");
				btnBishopLevel.text = PlayerStat.upgradeLevel[i].ToString("#,##0");
				break;
			case 6 :
                btnKnightPrice.text = needPrice.ToString("#,##0");
				btnKnightLevel.text = PlayerStat.upgradeLevel[i].ToString("#,##0");
				break;
			case 7 :
                btnQueenPrice.text = needPrice.ToString("#,##0");
				btnQueenLevel.text = PlayerStat.upgradeLevel[i].ToString("#,##0");
				break;
			case 8 :
                btnKingPrice.text = needPrice.ToString("#,##0");
				btnKingLevel.text = PlayerStat.upgradeLevel[i].ToString("#,##0");
				break;
			case 9 :
                btnCastle2Price.text = needPrice.ToString("#,##0");
				btnCastle2Level.text = PlayerStat.upgradeLevel[i].ToString("#,##0");
				break;
            case 10:
                btnOfflinePriceExp.text = needPrice.ToString("#,##0");
                btnOfflineLevelExp.text = (PlayerStat.upgradeLevel[i] * 5) + "%";
                break;
            case 11 :
                btnThornPrice.text = needPrice.ToString("#,##0");
                btnThornLevel.text = PlayerStat.upgradeLevel[i].ToString("#,##0");
                break;
            case 12 :
                btnBombPrice.text = needPrice.ToString("#,##0");
                btnBombLevel.text = PlayerStat.upgradeLevel[i].ToString("#,##0");
                break;
            case 13:
                btnPawn2Price.text = needPrice.ToString("#,##0");
                btnPawn2Level.text = PlayerStat.upgradeLevel[i].ToString("#,##0");
                break;
            case 14:
                btnSuperUnitChancePrice.text = needPrice.ToString("#,##0");
                btnSuperUnitChanceLevel.text = PlayerStat.upgradeLevel[i] + "%";
                break;
            case 15:			
                btnSuperUnitGradePrice.text = needPrice.ToString("#,##0");
                btnSuperUnitGradeLevel.text = "+" + PlayerStat.upgradeLevel[i];
                break;

            }
		}
		
		// Must run after the label loop: it overwrites the price text with "MAXED" and recolors
		// the labels, and running first would let the loop undo it.
		disableUpgradeBtn ();
        

	}

    public void setClearBonusActiveTime()
    {
        clearBonusActiveTime = 4f;
    }

    /// <summary>
    /// Shows the gold for the clear bonus panel; how long the panel stays up is handled separately
    /// by setClearBonusActiveTime.
    /// </summary>
    public void setClearBonusGold(double gold)
    {
        clearBonusGold.text = gold.ToString("#,##0");
    }

	public void ShowBottomText(string text, bool show)
	{
		stageClearMsg.SetActive ( show );
	}
	
	/// <summary>
	/// Updates the stage title. The previous button is disabled on stage 1 and the next button on
	/// PlayerStat.maxStage, so only the reachable directions stay enabled.
	/// </summary>
	public void SetStage ()
	{
		stageTxt.text = "STAGE " + PlayerStat.curStage;


		if ( PlayerStat.curStage == 1 )
		{
			prevStageBtn.GetComponent<UIButton>().isEnabled = false;
		}
		else
		{
			prevStageBtn.GetComponent<UIButton>().isEnabled = true;
		}

		if ( PlayerStat.curStage == PlayerStat.maxStage )
		{
			nextStageBtn.GetComponent<UIButton>().isEnabled = false;
		}
		else
		{
			nextStageBtn.GetComponent<UIButton>().isEnabled = true;
		}
	}
	
	/// <summary>
	/// Checks each upgrade in turn. A level at or above its cap is shown as "MAXED" in red and
	/// disabled. A price above the current gold is shown in red and disabled. Otherwise the button
	/// is enabled with black labels.
	/// </summary>
	private void disableUpgradeBtn ()
	{
		int i;
		
		// These three arrays hold 16 entries each, listed in upgrade index order; the loop indexes
		// them up to PlayerStat.MAX_UPGRADE.
		GameObject[] btn = new GameObject[] {btnOffline, btnPowerTouch, btnMoreGold, btnPawn, btnCastle, btnBishop, btnKnight, btnQueen, btnKing, btnCastle2, btnOfflineExp, 
                btnThorn, btnBomb, btnPawn2, btnSuperUnitChance, btnSuperUnitGrade};
        UILabel[] priceBtnLabel = new UILabel[] { btnOfflinePrice, btnPowerTouchPrice, btnMoreGoldPrice, btnPawnPrice, btnCastlePrice, 
            btnBishopPrice, btnKnightPrice, btnQueenPrice, btnKingPrice, btnCastle2Price, btnOfflinePriceExp, btnThornPrice, btnBombPrice, btnPawn2Price, 
            btnSuperUnitChancePrice, btnSuperUnitGradePrice };
        UILabel[] levelBtnLabel = new UILabel[] { btnOfflineLevel, btnPowerTouchLevel, btnMoreGoldLevel, btnPawnLevel, btnCastleLevel, btnBishopLevel,
            btnKnightLevel, btnQueenLevel, btnKingLevel, btnCastle2Level, btnOfflineLevelExp, btnThornLevel, btnBombLevel, btnPawn2Level, btnSuperUnitChanceLevel, btnSuperUnitGradeLevel };
		

		
		for ( i = 0; i < PlayerStat.MAX_UPGRADE; i++ )
		{
			if ( PlayerStat.upgradeMax[i] <= PlayerStat.upgradeLevel[i] )
			{
				btn[i].GetComponent<UIButton>().isEnabled = false;
				priceBtnLabel[i].text = "MAXED";
				priceBtnLabel[i].color = new Color(1f,0f,0f);
				levelBtnLabel[i].color = new Color(1f,0f,0f);

			}
			else if ( PlayerStat.getNeedUpgradePrice(i) > PlayerStat.curGold )
			{
				btn[i].GetComponent<UIButton>().isEnabled = false;
				priceBtnLabel[i].color = new Color(1f,0f,0f);
				levelBtnLabel[i].color = new Color(1f,0f,0f);
			}
			else
			{
				btn[i].GetComponent<UIButton>().isEnabled = true;	
				priceBtnLabel[i].color = new Color(0f,0f,0f);
				levelBtnLabel[i].color = new Color(0f,0f,0f);
			}

		}
	}


}
