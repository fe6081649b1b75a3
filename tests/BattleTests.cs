/*
 * Each test sets PlayerStat statics or CGameManager flags and then lets the game play through Run,
 * which advances whole frames. Units are counted by tag, and hits go straight to
 * CUnitAI.SetDamage. The checks fall on gold, kills, the stage gauge and the UI. Any values the
 * game reads at spawn or at a kill must be set before the Run or SetDamage that uses them.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Taps, units, kills, the stage, the boosts and the low detail mode.</summary>
public class BattleTests : GameTest
{
	/// <summary>
	/// Tallies the live units of one tag by their type index. A type outside 0 to 9 would throw,
	/// because the array has ten slots.
	/// </summary>
	static int[] CountByType(string tag)
	{
		var counts = new int[10];
		foreach (GameObject unit in Units(tag)) counts[unit.GetComponent<CUnitAI>().GetUnitType()]++;
		return counts;
	}

	[Fact]
	public void TapSpawnsUnitsAndHidesTheTouchMessagePastTheTitle()
	{
		Run(1.5f);
		PlayerStat.upgradeLevel[1] = 2;
		GameObject[] before = Units("Player");
		int enemies = Units("Enemy").Length;
		Host.Execute("tap 480 400");
		GameObject[] tapped = Units("Player").Except(before).ToArray();
		// At upgradeLevel[1] = 2 one tap adds three player units, and each of them brings one more
		// enemy with it.
		Assert.Equal(3, tapped.Length);
		Assert.Equal(enemies + 3, Units("Enemy").Length);
		Assert.True(ui.touchMsg.activeSelf);	// still the title

		// By 6.5 seconds the title is over, so this second tap hides the touch message after one
		// frame.
		Run(5);
		Host.Execute("tap 480 400");
		Run(1f / 60);
		Assert.False(ui.touchMsg.activeSelf);
		Run(10);
		// Unity's == treats a destroyed object as null, so this passes once every unit from the
		// first tap has died within the ten seconds.
		Assert.All(tapped, unit => Assert.True(unit == null));
	}

	[Fact]
	public void UnitsAreToppedUpToTheirLevelsAndFight()
	{
		PlayerStat.upgradeLevel[4] = 2;
		PlayerStat.upgradeLevel[14] = 100;	// every unit a triple one
		Run(1.2f);
		// upgradeLevel[4] = 2 adds two type 1 units to the ten type 0 ones, and the enemy side
		// gets no such extras.
		Assert.Equal(new[] { 10, 2, 0, 0, 0, 0, 0, 0, 0, 0 }, CountByType("Player"));
		Assert.Equal(new[] { 10, 0, 0, 0, 0, 0, 0, 0, 0, 0 }, CountByType("Enemy"));
		Assert.All(Units("Player"), unit => Assert.Equal(1.6f, unit.transform.localScale.x, 3));

		Run(20);
		Assert.True(PlayerStat.curGold > 0);
	}

	[Fact]
	public void EnemyCountsGrowWithTheStageUpToFifty()
	{
		PlayerStat.curStage = 10;
		Run(1.2f);
		Assert.Equal(new[] { 37, 9, 0, 0, 0, 0, 0, 0, 0, 0 }, CountByType("Enemy"));

		PlayerStat.curStage = 30;
		// Rebuilding at stage 30 shows that each enemy type is capped at 50, while higher types
		// fill in as the stage grows.
		UnitManager().BuildEnemyUnits();
		Run(1);
		Assert.Equal(new[] { 50, 50, 48, 27, 6, 0, 0, 0, 0, 0 }, CountByType("Enemy"));
	}

	[Fact]
	public void KillPaysGoldByUpgradeColumnAndStage()
	{
		PlayerStat.curStage = PlayerStat.maxStage = 4;
		PlayerStat.upgradeLevel[2] = 2;
		Run(1.2f);
		CUnitAI enemy = Units("Enemy")[0].GetComponent<CUnitAI>();
		enemy.SetDamage(100);
		enemy.SetDamage(100);	// a second attacker in the same frame, before the destruction
		Assert.Equal(46ul, PlayerStat.curGold);	// 2 * 10 * 1 * (1 + 4/3)
		// The second hit pays no more gold and counts no second kill.
		Assert.Equal(1ul, PlayerStat.curKill);
	}

	[Fact]
	public void BombHurtsAllNearItAndDies()
	{
		Run(0.1f);
		CUnitAI bomb = Place(false, 8, 0);
		CUnitAI target = Place(true, 0, 0.6f);
		Run(1f / 60);	// the bomb picks the only player there is
		// The near unit is 0.6 from the bomb at (0, -4), and the far one is 3 away along x.
		CUnitAI near = Place(true, 0, 0, -3.4f);
		CUnitAI far = Place(true, 0, -3);
		Run(0.6f);
		Assert.True(bomb == null);
		Assert.True(target == null);
		Assert.True(near == null);
		Assert.False(far == null);
		// The bomb's own death and the deaths it causes among player units count no kill.
		Assert.Equal(0ul, PlayerStat.curKill);
	}

	[Fact]
	public void HittingTheThornReflectsTheDamage()
	{
		Run(0.1f);
		Place(true, 7, 0);	// a thorn strikes for nothing
		CUnitAI enemy = Place(false, 0, 0.3f);
		Run(0.8f);
		// Damage reflected by the thorn kills the enemy, and that death counts as a kill.
		Assert.True(enemy == null);
		Assert.Equal(1ul, PlayerStat.curKill);
	}

	[Fact]
	public void ReachingTheNeedClearsTheStageAndCarriesTheSurplus()
	{
		Run(1.2f);
		ulong need = PlayerStat.GetNeedKill();
		PlayerStat.curKill = need - 1;
		Run(1f / 60);
		// The gauge shows curKill / need, read one frame later.
		Assert.Equal((need - 1) / (float)need, ui.gaugeStage.GetComponent<UISlider>().value, 4);

		PlayerStat.expBonusTime = 30;	// a kill counts ten
		Units("Enemy")[0].GetComponent<CUnitAI>().SetDamage(100);
		Assert.Equal(2u, PlayerStat.maxStage);
		// With the boost a kill counts ten, so need - 1 + 10 clears the stage and carries need + 9
		// - need = 9 kills over.
		Assert.Equal(9ul, PlayerStat.curKill);
		Run(1f / 60);
		Assert.True(ui.stageClearMsg.activeSelf);
		Assert.True(ui.nextStageBtn.GetComponent<UIButton>().isEnabled);
		Assert.Equal(1f, ui.gaugeStage.GetComponent<UISlider>().value);
	}

	[Fact]
	public void BoostsPayTenfoldUntilTheirTimeRunsOut()
	{
		PlayerStat.curStage = PlayerStat.maxStage = 3;
		Run(1.2f);
		PlayerStat.goldBonusTime = PlayerStat.expBonusTime = 0.5f;
		Units("Enemy")[0].GetComponent<CUnitAI>().SetDamage(100);
		// At stage 3 a kill pays 20 gold, and the gold boost makes it 200 (220 - 200 shows the
		// unboosted pay).
		Assert.Equal(200ul, PlayerStat.curGold);
		Assert.Equal(10ul, PlayerStat.curKill);
		Run(1f / 60);
		Assert.Equal(new Color(1f, 0f, 0f), ui.goldPerSecTxt.color);
		Assert.Equal(new Color(1f, 0f, 0f, 0.31f), ui.gaugeSpr.color);

		Run(0.5f);
		Units("Enemy")[0].GetComponent<CUnitAI>().SetDamage(100);
		// After the 0.5 second run both timers have run out, so the kill pays 20 and counts one.
		Assert.Equal(220ul, PlayerStat.curGold);
		Assert.Equal(11ul, PlayerStat.curKill);
		Assert.Equal(new Color(1f, 1f, 1f), ui.goldPerSecTxt.color);
		Assert.Equal(new Color(1f, 1f, 1f, 0.31f), ui.gaugeSpr.color);
	}

	[Fact]
	public void LowModeShowsGaugesHidesUnitsAndMarksTaps()
	{
		CGameManager.optionMode = enumOptionMode.OPTION_MODE_LOW;
		Run(3.8f);	// the gauges follow the units counted a second before
		Assert.True(ui.lowModeWnd.activeSelf);
		Assert.All(Units("Player").Concat(Units("Enemy")), unit => Assert.False(unit.GetComponent<Renderer>().enabled));
		Assert.Equal("10", ui.playerUnitCnt.text);
		Assert.Equal("10", ui.enemyUnitCnt.text);
		// Ten units a side gives 10 / (10 + 10) = 0.5.
		Assert.Equal(0.5f, ui.lowModeGaugeUnit.GetComponent<UISlider>().value, 2);

		PlayerStat.upgradeLevel[1] = 1;
		Host.Execute("tap 480 400");
		UILabel eft = GameObject.Find("eft(Clone)").GetComponent<UILabel>();
		// At upgradeLevel[1] = 1 the tap's marker reads "2".
		Assert.Equal("2", eft.text);
		Assert.Equal(new Color(1f, 1f, 1f, 1f), eft.color);
		Run(1.1f);
		Assert.True(GameObject.Find("eft(Clone)") == null);
	}

	[Fact]
	public void SlowFramesWithOfflineGainsShowTheGuideOnceAnHour()
	{
		Run(1.2f);
		PlayerStat.offlineGainGold = 1;
		Run(2);
		Assert.False(ui.guideLowMode.activeSelf);
		// The guide appears only after these 4 fps frames, because the 60 fps run with offline
		// gold set left it hidden.
		Run(2, 4);
		Assert.True(ui.guideLowMode.activeSelf);

		ui.guideLowMode.SetActive(false);
		// Once dismissed, the guide stays hidden through more slow frames.
		Run(3, 4);
		Assert.False(ui.guideLowMode.activeSelf);
	}
}
