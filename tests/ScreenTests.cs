/*
 * These tests read the screens through Host.Show, a text dump of the UI, and through fields of
 * CUIManager after frames have run. They cover how the title gives way to the game screen and how
 * gold per second is averaged. They also cover the upgrade panel's labels and buttons, the upgrade
 * window and mute flags in CGameManager, and growth of prices and kill needs. The rest check the
 * number shortening and the timed clear bonus window.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The title, the readouts, the upgrade panel, sound and the windows of the UI.</summary>
public class ScreenTests : GameTest
{
	[Fact]
	public void TitleGivesWayToTheGameScreen()
	{
		Run(1);
		string title = Host.Show();
		Assert.Contains("titleUI", title);
		Assert.DoesNotContain("gameUI", title);

		Run(5);
		string game = Host.Show();
		Assert.DoesNotContain("titleUI", game);
		Assert.Contains("stageTxt: \"STAGE 1\"", game);
		Assert.Contains("curGoldTxt: \"" + PlayerStat.curGold.ToString("#,##0") + "\"", game);
		Assert.Contains("prevStageBtn [disabled]", game);
		Assert.Contains("nextStageBtn [disabled]", game);
		Assert.DoesNotContain("offlineBonusWnd", game);
		Assert.Contains("Ad: banner shown", output.ToString());
	}

	[Fact]
	public void GoldPerSecondIsTheMeanOfTheLastTwentyGains()
	{
		PlayerStat.upgradeLevel[2] = 0;	// kills pay nothing, so only the test moves the gold
		PlayerStat.curGold = 1000;
		// Each one second run, at 64 fps, takes at most one sample of the gold gained since the
		// last one.
		Run(2, 64);
		foreach (ulong gain in new ulong[] { 10, 20, 25 })
		{
			PlayerStat.curGold += gain;
			Run(1, 64);
		}
		// (10 + 20 + 25) / 3 = 18.33, truncated to 18, and the gold reads 1000 + 55 = 1,055.
		Assert.Equal(18ul, PlayerStat.goldPerSec);
		Assert.Equal("18", ui.goldPerSecTxt.text);
		Assert.Equal("1,055", ui.curGoldTxt.text);

		PlayerStat.curGold -= 50;	// spending adds no sample
		Run(1, 64);
		Assert.Equal(18ul, PlayerStat.goldPerSec);

		for (int i = 0; i != 20; ++i)
		{
			PlayerStat.curGold += 100;
			Run(1, 64);
		}
		// Twenty samples of 100 push out the older ones, so the mean becomes exactly 100.
		Assert.Equal(100ul, PlayerStat.goldPerSec);
	}

	[Fact]
	public void UpgradePanelShowsPricesLevelsAndWhatCanBeBought()
	{
		PlayerStat.upgradeLevel[0] = 3;
		PlayerStat.upgradeLevel[14] = 7;
		PlayerStat.upgradeLevel[15] = PlayerStat.upgradeMax[15];
		PlayerStat.curGold = PlayerStat.getNeedUpgradePrice(1);
		Run(0.1f);

		// Offline upgrades give 5% a level, so level 3 shows 15%.
		Assert.Equal("15%", ui.btnOfflineLevel.text);
		Assert.Equal("7%", ui.btnSuperUnitChanceLevel.text);
		Assert.Equal("+" + PlayerStat.upgradeMax[15], ui.btnSuperUnitGradeLevel.text);
		Assert.Equal("MAXED", ui.btnSuperUnitGradePrice.text);
		Assert.False(ui.btnSuperUnitGrade.GetComponent<UIButton>().isEnabled);
		Assert.Equal(PlayerStat.getNeedUpgradePrice(1).ToString("#,##0"), ui.btnPowerTouchPrice.text);
		Assert.True(ui.btnPowerTouch.GetComponent<UIButton>().isEnabled);
		// The gold covers only upgrade 1's price, so the offline button is disabled and its price
		// is red.
		Assert.False(ui.btnOffline.GetComponent<UIButton>().isEnabled);
		Assert.Equal(new Color(1f, 0f, 0f), ui.btnOfflinePrice.color);
	}

	[Fact]
	public void OpenUpgradeWindowDisablesItsOpenerAndMoreGames()
	{
		Run(0.1f);
		CGameManager.upgradeWnd = true;
		Run(1f / 60);
		Assert.True(ui.popWnd.activeSelf);
		Assert.False(ui.upgadeWndBtn.GetComponent<UIButton>().isEnabled);
		Assert.False(ui.moreGameBtn.GetComponent<UIButton>().isEnabled);

		CGameManager.upgradeWnd = false;
		Run(1f / 60);
		Assert.False(ui.popWnd.activeSelf);
		Assert.True(ui.upgadeWndBtn.GetComponent<UIButton>().isEnabled);
	}

	[Fact]
	public void StageNeedsAndPricesGrow()
	{
		ulong need = PlayerStat.GetNeedKill();
		PlayerStat.curStage = 2;
		Assert.True(PlayerStat.GetNeedKill() > need);

		ulong price = PlayerStat.getNeedUpgradePrice(3);
		PlayerStat.upgradeLevel[3] = 1;
		Assert.True(PlayerStat.getNeedUpgradePrice(3) > price);
	}

	[Fact]
	public void MuteSilencesAndShowsTheOffIcon()
	{
		Run(0.1f);
		CGameManager.isMuteSound = true;
		Run(1f / 60);
		Assert.Equal(0f, AudioListener.volume);
		Assert.True(ui.OffStateBtn.activeSelf);
		Assert.False(ui.OnStateBtn.activeSelf);

		CGameManager.isMuteSound = false;
		Run(1f / 60);
		Assert.Equal(1f, AudioListener.volume);
		Assert.True(ui.OnStateBtn.activeSelf);
		Assert.False(ui.OffStateBtn.activeSelf);
	}

	[Fact]
	public void NumbersShortenToThousandsMillionsAndBillions()
	{
		Assert.Equal("1K", Define.Number2String(1500));
		Assert.Equal("2M", Define.Number2String(2500000));
		Assert.Equal("3B", Define.Number2String(3000000001));
		// Values are cut down rather than rounded (1500 gives 1K), and exactly 1000 gives an empty
		// string.
		Assert.Equal("", Define.Number2String(1000));
	}

	[Fact]
	public void ClearBonusWindowShowsTheGoldAndClosesAfterFourSeconds()
	{
		Run(6);
		ui.setClearBonusGold(12345);
		ui.setClearBonusActiveTime();
		CGameManager.isActiveClearBonusWnd = true;
		ui.clearBonus.SetActive(true);

		Run(3.9f);
		Assert.Contains("clearBonusGold: \"12,345\"", Host.Show());
		// The window closes between 3.9 and 4.1 seconds and clears its flag as it does.
		Run(0.2f);
		Assert.False(ui.clearBonus.activeSelf);
		Assert.False(CGameManager.isActiveClearBonusWnd);
	}
}
