/*
 * Handles per-frame game bookkeeping: it counts down the gold and experience bonus timers. Once
 * per second it samples the frame rate, updates the gold-per-second average and may switch the UI
 * guide into low mode. The Escape key shows an interstitial ad and, on Android, a quit dialog.
 * Pausing saves player state, and resuming reloads it and offers the offline bonus window.
 */
using UnityEngine;
using System.Collections.Generic;

public class CGame : MonoBehaviour {

	static public ulong oldCoin = 0;
	static public List<ulong> recentGoldPerSec = new List<ulong>();
	int frameCount = 0, lastFrameCount = 60;
	float coinCalcTimer = 1.0f;
	float lowModeCheck = 0;
	
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
		//buf timer
		if( PlayerStat.goldBonusTime > 0.0f ) PlayerStat.goldBonusTime -= Time.deltaTime;
		if( PlayerStat.expBonusTime > 0.0f ) PlayerStat.expBonusTime -= Time.deltaTime;
		
		++frameCount;
		lowModeCheck -= Time.deltaTime;

		CRealTimeRank.score = PlayerStat.goldPerSec;

		coinCalcTimer -= Time.deltaTime;

		if( coinCalcTimer <= 0 ) {
			// Adding 1 instead of resetting keeps any overshoot, so samples stay one second apart
			// on average.
			coinCalcTimer += 1;
			lastFrameCount = frameCount;
			frameCount = 0;

			// Fewer than 5 frames in the last second shows the low-mode guide, but only when
			// offline gains exist; lowModeCheck then blocks another check for 3600 seconds.
			if( lastFrameCount < 5 ) {
				// do not calc every second;
				if( lowModeCheck <= 0 ) {
					GameObject uiRoot = GameObject.Find("UI Root");
					if( uiRoot ) {
						CUIManager ui = uiRoot.GetComponent(typeof(CUIManager)) as CUIManager;
						if( ui ) {
							if( PlayerStat.offlineGainGold > 0 || PlayerStat.offlineGainExp > 0 )
								ui.SetGuideLowMode( true );
						}
					}
					lowModeCheck = 3600;
				}
			}

			// oldCoin is 0 before the first sample, so the first second only records a baseline.
			if( oldCoin != 0 ) {
				if( PlayerStat.curGold > oldCoin ) {
					// Only increases are averaged, over at most the last 20 samples; gains of 100,
					// 200 and 300 give goldPerSec 200.
					recentGoldPerSec.Add( (PlayerStat.curGold - oldCoin) );
					if( recentGoldPerSec.Count > 20 )
						recentGoldPerSec.RemoveAt(0);
					ulong sum = 0;
					for( int i=0; i != recentGoldPerSec.Count; ++i )
					{
						sum += recentGoldPerSec[i];
					}
					PlayerStat.goldPerSec = sum / (ulong)recentGoldPerSec.Count;
				}
			}

			oldCoin = PlayerStat.curGold;
		}

		if (Input.GetKeyUp (KeyCode.Escape)) {
			CADManager cad = CADManager.GetInstance();
			cad.Show();

			if( Application.platform == RuntimePlatform.Android )
			{
				AndroidDialog androidDialog;
				if(Application.systemLanguage == SystemLanguage.Korean)
					androidDialog = AndroidDialog.Create("Quit?", "정말 종료하시겠습니까?");
				else
					androidDialog = AndroidDialog.Create("Quit?", "Are you sure?");
				
				androidDialog.addEventListener ("complete", OnDialogClose);
			}
		}
	}
	
	private void OnDialogClose (UnionAssets.FLE.CEvent e) 
	{
		(e.dispatcher as AndroidDialog).removeEventListener ("complete", OnDialogClose);

		// e.data carries the dialog result as an int; YES quits and NO keeps the game running.
		switch ((AndroidDialogResult) ((int)e.data)) {
		case AndroidDialogResult.YES:
			Application.Quit ();
			break;	
			
		case AndroidDialogResult.NO:
			break;
		}
	}

	void OnApplicationPause(bool pauseStatus) {
		if( pauseStatus )
		{
			PlayerStat.Save();
			Debug.Log("OnApplicationPause : true ");
		}
		else
		{
			PlayerStat.load();
			Debug.Log("OnApplicationPause : false ");

			GameObject uiRoot = GameObject.Find("UI Root");
			if( uiRoot ) {
				CUIManager ui = uiRoot.GetComponent(typeof(CUIManager)) as CUIManager;
				if( ui ) {
					// Runs after load, so it sees the offline gain values that load left.
					if( PlayerStat.offlineGainGold > 0 || PlayerStat.offlineGainExp > 0 )
						ui.SetOfflineBonusWnd(PlayerStat.offlineGainGold, (ulong)PlayerStat.offlineGainExp );
				}
			}
		}
	}
}
