/*
 * These tests check chests, the save round trip, offline gains and ads. A created chest can
 * expire, or be clicked open to a bonus window. State is saved to the PlayerPrefs file and read
 * back, sometimes with saveTime moved an hour into the past. Ads and the quit dialog are checked
 * through lines the game writes to the console, which the test captures in output.
 */
using System;
using System.Globalization;
using System.IO;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

/// <summary>Chests, saving with offline gains, ads and the back key.</summary>
public class ChestSaveAndAdTests : GameTest
{
	/// <summary>
	/// Counts the times a line appears in the captured console text, with the line matched
	/// literally.
	/// </summary>
	int Count(string line) { return Regex.Matches(output.ToString(), Regex.Escape(line)).Count; }

	static void SaveAnHourBack()
	{
		// Save goes first, because saving writes saveTime; the back-dated value set after it is
		// what the next load reads.
		PlayerStat.Save();
		PlayerPrefs.SetString("saveTime", DateTime.UtcNow.AddHours(-1).Ticks.ToString());
		PlayerPrefs.Save();
	}

	[Fact]
	public void UntappedChestGoesAfterItsLife()
	{
		Run(1);
		ui.CreateChest(new Vector2(100, 200), 10);
		Transform uiCamera = ui.uiCamera.transform;
		// The newest child of the UI camera is the chest just created.
		GameObject chest = uiCamera.GetChild(uiCamera.childCount - 1).gameObject;	// not one that the game rolls
		Run(9.9f);
		Assert.True(chest != null);
		// With a life of 10 the chest is still there at 9.9 seconds and gone at 10.1.
		Run(0.2f);
		Assert.True(chest == null);
	}

	[Fact]
	public void TappedChestOpensABonusThatPaysAndCloses()
	{
		PlayerStat.upgradeLevel[2] = 0;	// kills pay nothing, so only the chest moves the gold
		Run(1);
		ui.CreateChest(new Vector2(100, 200), 10);
		Run(1);	// before the game's own first roll for a chest, at 5 seconds
		Host.Execute("click chest(Clone)");
		Assert.True(GameObject.Find("chest(Clone)") == null);

		GameObject bonus = GameObject.Find("chestBonus(Clone)");
		bool[] shown = new bool[3];
		for (int i = 0; i != 3; ++i) shown[i] = bonus.transform.GetChild(i).gameObject.activeSelf;
		// Exactly one of the three bonus kinds is active.
		Assert.Single(Array.FindAll(shown, s => s));
		if (shown[0])
		{
			Assert.True(PlayerStat.curGold >= 50000);
			Assert.Equal(PlayerStat.curGold.ToString("#,##0"), bonus.GetComponentsInChildren<UILabel>()[0].text);
		}
		else
			Assert.True((shown[1] ? PlayerStat.goldBonusTime : PlayerStat.expBonusTime) > 29);

		Host.Execute("click chestBonus(Clone) closeWnd");
		Assert.True(GameObject.Find("chestBonus(Clone)") == null);
	}

	[Fact]
	public void SaveThenLoadKeepsTheState()
	{
		PlayerStat.curStage = 3;
		PlayerStat.maxStage = 4;
		PlayerStat.curKill = 7;
		PlayerStat.curGold = 12345;
		PlayerStat.goldPerSec = 50;
		PlayerStat.upgradeLevel[5] = 6;
		PlayerStat.Save();

		// Clearing the statics means every value checked next must come from the load.
		FreshStatics();
		PlayerPrefs.path = PlayerPrefs.path;	// read back from the file
		PlayerStat.load();
		Assert.Equal(new ulong[] { 3, 4, 7, 12345, 50, 6 }, new ulong[] { PlayerStat.curStage, PlayerStat.maxStage, PlayerStat.curKill, PlayerStat.curGold, PlayerStat.goldPerSec, PlayerStat.upgradeLevel[5] });
		// Loading straight after a save finds no time away, so there is no offline gold.
		Assert.Equal(0ul, PlayerStat.offlineGainGold);
	}

	[Fact]
	public void OfflineGainsArePaidAndShownAtTheEndOfTheTitle()
	{
		PlayerStat.goldPerSec = 100;
		PlayerStat.upgradeLevel[0] = 2;
		PlayerStat.upgradeLevel[10] = 2;
		SaveAnHourBack();

		Run(6);
		Assert.True(ui.offlineBonusWnd.activeSelf);
		// Level 2 of upgradeLevel[0] gives 10%, 5% a level, so 100 × 3600 × 0.10 = 36,000; the exp
		// bonus works out the same way, 3600 × 0.10 = 360.
		Assert.Equal("36,000", ui.offlineGoldBonus.text);	// 100 a second for an hour at 10%
		Assert.Equal("360", ui.offlineExpBonus.text);		// a kill a second at 10%
		Assert.True(PlayerStat.curGold >= 36000);
		Run(4);
		Assert.False(ui.offlineBonusWnd.activeSelf);
		Assert.Contains("saveTime", File.ReadAllText(PlayerPrefs.path));	// saved every 10 seconds

		// Away again, with no levels in the offline upgrades: nothing is paid on resume.
		PlayerStat.upgradeLevel[0] = PlayerStat.upgradeLevel[10] = 0;
		Host.Execute("pause");
		SaveAnHourBack();
		ulong gold = PlayerStat.curGold;
		Host.Execute("resume");
		Run(1f / 60);
		Assert.Equal(0ul, PlayerStat.offlineGainGold);
		Assert.False(ui.offlineBonusWnd.activeSelf);
		// With both levels at 0 the resume pays no offline gold and opens no window.
		Assert.True(PlayerStat.curGold >= gold);
	}

	[Fact]
	public void ResumeLoadsAndShowsWhatWasEarnedAway()
	{
		Run(6);
		PlayerStat.goldPerSec = 20;
		PlayerStat.upgradeLevel[0] = 1;
		Host.Execute("pause");
		// Pausing saves at once, writing key and value split by a tab.
		Assert.Contains("goldPerSec\t20", File.ReadAllText(PlayerPrefs.path));
		SaveAnHourBack();
		Host.Execute("resume");
		Run(1f / 60);
		Assert.True(ui.offlineBonusWnd.activeSelf);
		// 20 × 3600 × 0.05 at level 1 gives 3,600.
		Assert.Equal("3,600", ui.offlineGoldBonus.text);
	}

	[Fact]
	public void InterstitialShowsOnlyOnceLoadedOrFailed()
	{
		Run(2f / 60);
		CADManager ad = CADManager.GetInstance();
		// Two frames in, nothing has loaded, so Show fails; after 0.2 seconds it succeeds once and
		// then fails until another load.
		Assert.False(ad.Show());
		Run(0.2f);
		Assert.True(ad.Show());
		Assert.False(ad.Show());
		Assert.Equal(1, Count("Ad: interstitial shown"));

		GoogleMobileAd.controller.dispatch("on_interstitial_ad_failed_loading");
		// A failed load also lets Show return true.
		Assert.True(ad.Show());

		Run(1.1f);
		ad.ShowCount(3);
		ad.ShowCount(3);
		Assert.Equal(2, Count("Ad: interstitial shown"));
		ad.ShowCount(3);
		// The first two ShowCount(3) calls leave the count at two, and the third raises it to
		// three.
		Assert.Equal(3, Count("Ad: interstitial shown"));

		ad.ShowBanner(false);
		Assert.Equal(1, Count("Ad: banner hidden"));
	}

	[Fact]
	public void BackKeyAsksToQuitAndNoPlaysOn()
	{
		CultureInfo culture = CultureInfo.CurrentUICulture;
		try
		{
			Run(0.5f);
			Host.Execute("back");
			Assert.Equal(1, Count("Ad: interstitial shown"));
			Assert.Contains("Dialog: Quit? Are you sure?", output.ToString());
			Host.Execute("answer no");
			Run(0.5f);
			Assert.False(Application.hasQuit);

			CultureInfo.CurrentUICulture = new CultureInfo("ko-KR");
			Host.Execute("back");
			Assert.Contains("정말 종료하시겠습니까?", output.ToString());
			Host.Execute("answer yes");
			Assert.True(Application.hasQuit);
		}
		finally
		{
			// CurrentUICulture is restored so that Korean text can't leak into later tests.
			CultureInfo.CurrentUICulture = culture;
		}
	}
}
