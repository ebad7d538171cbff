/*
 * Plays the game end to end through the host, one test per job, each from the fresh launch the
 * GameTest constructor makes with its own PlayerPrefs file and random seed 7. Tests set up state
 * with the shared helpers and send host commands through Do, which fails when any output holds
 * "error:" or "no active button". They read results back from Show's printed labels or straight
 * from the game's singletons. Runs are saved as strings in PlayerPrefs, and several tests relaunch
 * mid-test to check what a reload restores. Test parallelization is off for the assembly, so no
 * two tests touch the static engine state at once.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>One test a job (J1 to J16), played through the host as a user plays it.</summary>
public class JobTests : GameTest
{
    [Fact]
    public void J1_LaunchLoadsTablesFadesInAndShowsContinueAndLocksFromTheSaves()
    {
        Assert.Equal(35, Game.skillDefData.Count);
        Assert.Equal(7, Game.weaponDefData.Count);
        Assert.Equal(40, Game.mapDefData.Count);
        Assert.Equal(0, StarGamePanel.Instance().mask.alpha);
        string start = Show();
        Assert.Contains("newGameBut", start);
        Assert.DoesNotContain("goOnBut", start);

        // By the layout SaveOf uses, "0|3|450|6_…_5_" is map type 0, map 3, 450 coins, wave 6, the
        // weapon JSON and 5 chicks; after the relaunch this save shows Continue, and passKey 0
        // opens hard while hell stays locked.
        PlayerPrefs.SetInt("passKey", 0);
        PlayerPrefs.SetString("battleSave", "0|3|450|6_" + JsonUtility.ToJson(Game.weaponDefData[0]) + "_5_");
        Launch();
        Assert.Contains("goOnBut", Show());
        Do("click newGameBut");
        string levels = Show();
        Assert.DoesNotContain("hardBut/lock", levels);
        Assert.Contains("hellBut/lock", levels);
        Assert.DoesNotContain("unLessBut/lock", levels);
    }

    [Fact]
    public void J2_NewGameShowsTheLockTipOrBuildsTheFieldAndOpensWeaponSetup()
    {
        Do("click newGameBut", "click hardBut");
        Assert.Equal("通关普通关卡解锁！", Label("lockMapTip"));
        PlayerPrefs.SetString("battleSave", "0|3|450|6_x_5_");
        Do("click normalBut");
        Assert.False(PlayerPrefs.HasKey("battleSave"));
        Assert.InRange(Game.mapID, 0, 9);
        Assert.Equal(4, Cocks.Count);
        Assert.Equal(8, ScenceManager.Instance().curChickenList.Count);
        string panel = Show();
        Assert.Contains("SettingPanel/view/confirmBut", panel);
        Assert.DoesNotContain("newGameBut", panel);
    }

    [Fact]
    public void J3_WeaponSetupPicksAWeaponCyclesMonstersAndArmsTheCocks()
    {
        // unLockWeapon holds unlocked weapon IDs joined by underscores (J10 grows it to "0_1"), so
        // "0_2" leaves weapon 1 locked; the relaunch makes the game read the new value.
        PlayerPrefs.SetString("unLockWeapon", "0_2");
        Launch();
        Field();
        Do("click weapon1");
        Assert.Equal("通关普通关卡解锁！", Label("lockWeaponTip"));
        Do("click monster0");
        Assert.Contains("monster0/icon [shieldMonster]", Show());
        Assert.Equal("shieldMonster", MonsterCommand.Instance().monsterUnitList[0].name);
        Do("click weapon2");
        Assert.Contains("cockSetting3/weaponBase <weaponBase2>", Show());
        // Confirm starts the battle only up to day 355 of the year, so this arming check runs only
        // when the test runs on such a day.
        if (Confirm())
            Assert.All(Cocks, c => Assert.Equal(2, c.arrowRef.ID));
    }

    [Fact]
    public void J4_BattlePlaysWavesKillsForCoinsAndSavesTheNextWave()
    {
        Battle();
        Assert.Equal("3", Label("BattlePanel/view/wave"));
        Assert.Contains("第3波", Show());
        Assert.Equal(29, Game.maxMonsterNum);
        Do("click speedBut", "wait 40");
        Assert.DoesNotContain("warringLabel", Show());
        // Each kill adds 10 coins to the saved 500 and one energy, so 12 kills read as 620 coins
        // and energy 12; the bullets fired are at least the kills.
        int kills = int.Parse(Label("killMonNum"));
        Assert.True(kills > 0);
        Assert.Equal(500 + 10 * kills, int.Parse(Label("BattlePanel/view/coinNum")));
        Assert.Equal(kills.ToString(), Label("energyNum"));
        Assert.True(int.Parse(Label("bulletNum")) >= kills);
        Do("wait 15");
        Assert.Equal("4", Label("BattlePanel/view/wave"));
        // Before the first underscore the save is mapType|mapID|coins|wave; once wave 4 begins it
        // holds wave 4, and the coin field is left out because it moves with kills.
        string[] run = PlayerPrefs.GetString("battleSave").Split('_')[0].Split('|');
        Assert.Equal(new[] { "0", Game.mapID.ToString(), "4" }, new[] { run[0], run[1], run[3] });
    }

    [Fact]
    public void J5_SkillShopBuysRerollsAndCloses()
    {
        Continue();
        // FlashData fixes the first card as addAttack50, so the buy costs 100 (500 to 400) and
        // gives every cock 50 added attack; a reroll then costs 10 (400 to 390), and the next
        // reroll is priced 20.
        Skills.choicedUnits[0].FlashData(SkillType.addAttack50, 0);
        Do("click choice0");
        Assert.Equal(400, Game.coinNum);
        Assert.All(Cocks, c => Assert.Equal(50, c.arrowRef.data.addedAttack));
        Assert.DoesNotContain("choice0", Show());
        Do("click flashSkillBut");
        Assert.Equal(390, Game.coinNum);
        Assert.Equal("20", Label("flashSkillBut/coinNum"));
        Do("click closeChoiceGBut");
        Assert.DoesNotContain("ChoiceSkillUnitG", Show());
    }

    [Fact]
    public void J6_SkillBarUsesADraggedSlotAndDeletesASlot()
    {
        Battle();
        // UseSlot drags slot i from x 390 + 100 i, y 60, up to y 400, so slot 0 sends the rpg and
        // the rest shift down; the later tap on slot 0 does not use addAllChecken, which is still
        // there after slot 1 is deleted.
        Bar(SkillType.rpg, SkillType.addAllChecken, SkillType.biao);
        UseSlot(0);
        Assert.NotEmpty(UnityEngine.Object.FindObjectsOfType<RPG>());
        Assert.Equal(1, Time.timeScale);
        Assert.Contains("skill0/icon [addAllChecken]", Show());
        Do("tap 390 60");
        Do("click deltalBut", "click skill1/delBut");
        string bar = Show();
        Assert.Contains("skill0/icon [addAllChecken]", bar);
        Assert.DoesNotContain("skill1/icon", bar);
    }

    [Fact]
    public void J7_ControlsSpeedPauseAdCoinsFieldTapSettingsAndExit()
    {
        Battle();
        Do("click speedBut");
        Assert.Equal("×2", Label("speedBut/Label"));
        Skills.skillUsedNum[SkillType.addSpeed] = 2;
        Do("click pauseBut");
        Assert.Equal(0, Time.timeScale);
        string pause = Show();
        Assert.Contains("usedSkill0/icon [addSpeed]", pause);
        Assert.Contains("usedSkill0/num: x2", pause);
        // The pause ad pays 50 coins and resumes play at the ×2 chosen before the pause, hence
        // timeScale 2 rather than 1.
        Assert.Equal("50", Label("pauseAdCoinNum"));
        int coins = Game.coinNum;
        Do("click pauseWin/adBut");
        Assert.Equal(coins + 50, Game.coinNum);
        Assert.Equal(2, Time.timeScale);
        // On the stub's 1280×720 screen with orthographic size 5, a pixel is 10/720 world units,
        // so the tap at (1000, 540), which is 360 and 180 pixels from the centre, puts every
        // cock's target at (5, 2.5).
        Do("tap 1000 540");
        Assert.All(Cocks, c => Assert.Equal(new Vector3(5, 2.5f, 0), c.forceTagetPos));
        Do("key Escape", "click ExitPanel/view/cancelBut");
        Assert.DoesNotContain("ExitPanel", Show());
        Do("key Escape", "click ExitPanel/view/confirmBut");
        Assert.True(Application.quitRequested);
        Do("click settingBut");
        Assert.Contains("SettingPanel/view/confirmBut", Show());
        Assert.Equal(0, Time.timeScale);
    }

    [Fact]
    public void J8_CockUpgradesByCoinsAndByAd()
    {
        Battle();
        // One coin upgrade costs 50 (1000 to 950); the panel's lv is one above the weapon's level,
        // so the ad leaves cock 1 at lv 6 and weapon level 5.
        Game.coinNum = 1000;
        Do("click showInfoBut");
        Assert.Equal("lv 1", Label("cockUnit0/lv"));
        Assert.Equal("50", Label("cockUnit0/coinBut/coinNum"));
        Do("click cockUnit0/coinBut");
        Assert.Equal("lv 2", Label("cockUnit0/lv"));
        Assert.Equal(950, Game.coinNum);
        Do("click cockUnit1/adBut");
        Assert.Equal("lv 6", Label("cockUnit1/lv"));
        Do("click CockInfoPanel/view/closeBut");
        Assert.Equal(1, Time.timeScale);
        Assert.Equal(5, Cocks[1].arrowRef.level);
    }

    [Fact]
    public void J9_DefeatThenReviveWithEightChicksThenHome()
    {
        Battle();
        Do("click speedBut", "tap 100 700", "wait 40");
        Assert.Equal("失败！", Label("ClearingPanel/view/title"));
        Do("click reviveBut", "click addChickenWin/confirmBut");
        Assert.Equal(8, ScenceManager.Instance().curChickenList.Count);
        Assert.False(Game.failed);
        Assert.Contains("BattlePanel/view/wave", Show());
        Do("wait 40", "click homeBut");
        Assert.Contains("newGameBut", Show());
        Do("click newGameBut", "click hardBut", "wait 3");
        Assert.DoesNotContain("lockMapTip", Show());
    }

    [Fact]
    public void J10_VictoryAtWave100RecordsThePassAndUnlocksTheNextWeaponAndLevels()
    {
        Battle();
        // Five showTestBut clicks show the hidden test panel (J12 shows that four do not), and
        // each addTenWave adds ten waves (3 to 13 in J12), so ten clicks pass wave 100 and
        // skipping the current wave wins.
        for (int i = 0; i < 5; i++)
            Do("click showTestBut");
        for (int i = 0; i < 10; i++)
            Do("click addTenWave");
        Bar(SkillType.skipCurWave);
        UseSlot(0);
        Do("wait 1");
        Assert.Equal("胜利！", Label("ClearingPanel/view/title"));
        // The win stores passKey 0 and adds weapon 1 to the unlocked list, so after a relaunch
        // hard opens its weapon panel with weapon 1 unlocked.
        Assert.Equal(0, PlayerPrefs.GetInt("passKey"));
        Assert.Equal("0_1", PlayerPrefs.GetString("unLockWeapon"));
        Do("click homeBut");
        Launch();
        Field("hardBut");
        string panel = Show();
        Assert.Contains("SettingPanel/view/confirmBut", panel);
        Assert.DoesNotContain("weapon1/lock", panel);
    }

    [Fact]
    public void J11_ContinueRestoresMapWaveCoinsChicksWeaponAndSkillBar()
    {
        Battle(3);
        Bar(SkillType.skipCurWave, SkillType.rpg);
        Game.coinNum = 500;
        // Cock 0 is upgraded before the save, yet after the reload each cock's weapon data is at
        // level 1 and every weapon is a Dun, the type weapon 3 gives.
        Do("click showInfoBut", "click cockUnit0/coinBut", "click CockInfoPanel/view/closeBut");
        UseSlot(0);
        Do("wait 4");
        int mapID = Game.mapID, chicks = ScenceManager.Instance().curChickenList.Count;
        string[] save = PlayerPrefs.GetString("battleSave").Split('_');
        string[] run = save[0].Split('|');
        Assert.Equal(new[] { "0", mapID.ToString(), "4" }, new[] { run[0], run[1], run[3] });
        Assert.Equal(3, JsonUtility.FromJson<WeaponData>(save[1]).ID);
        Assert.Equal(chicks.ToString(), save[2]);
        Assert.Equal("5", save[3]);

        Launch();
        Do("click goOnBut");
        Assert.Equal(int.Parse(run[2]), Game.coinNum);
        Do("wait 1.5");
        Assert.Equal(mapID, Game.mapID);
        Assert.Equal("4", Label("BattlePanel/view/wave"));
        Assert.Equal(chicks, ScenceManager.Instance().curChickenList.Count);
        Assert.All(Cocks, c => Assert.Equal(1, c.arrowRef.data.level));
        Assert.All(Cocks, c => Assert.IsType<Dun>(c.arrowRef));
        Assert.Contains("skill0/icon [rpg]", Show());
    }

    [Fact]
    public void J12_HiddenTestPanelAddsWavesCoinsAndLevels()
    {
        Battle();
        for (int i = 0; i < 4; i++)
            Do("click showTestBut");
        Assert.DoesNotContain("addTenWave", Show());
        Do("click showTestBut", "click addTenWave");
        Assert.Equal("13", Label("BattlePanel/view/wave"));
        int coins = Game.coinNum;
        Do("click addMillionCoin");
        Assert.True(Game.coinNum >= coins + 100000);
        // The label is one above the weapon level (lv 1 is level 0), so the two addLevel clicks
        // that reach level 18 add nine levels each.
        Do("click addLevel", "click addLevel", "click showInfoBut");
        Assert.Equal("lv 19", Label("cockUnit0/lv"));
        Assert.All(Cocks, c => Assert.Equal(18, c.arrowRef.level));
    }

    [Theory]
    [InlineData("Arrow")]
    [InlineData("FlyKnife")]
    [InlineData("ArrowBomb")]
    [InlineData("Dun")]
    [InlineData("Feilun")]
    [InlineData("Biao")]
    [InlineData("RPG")]
    [InlineData("Baolei")]
    [InlineData("FreezeMine")]
    public void J13_EachWeaponHurtsTheMonsterItIsShotAt(string weapon)
    {
        Field();
        Bullet[] prefabs = SettingPanel.Instance().bullets.Concat(new[] { Skills.feilun, Skills.biao, Skills.rpg,
            GameScene.Bullet<Baolei>("Baolei", 6), GameScene.Bullet<FreezeMine>("FreezeMine", 6) }).ToArray();
        Bullet prefab = prefabs.First(b => b.name == weapon);
        Monster m = SpawnMonster(0, 0, -2.35f, 10000);
        Do("wait 0.1");
        // Fire flies at 8 units a second. From (-3, -1) to the spawn point (0, -2.35) is about
        // 3.29 units, a flight of about 0.41 s. The added upward speed 4.9 × 0.41 ≈ 2.0 exactly
        // offsets the stub's 9.8 gravity at that time, so the lob comes down on the target.
        Fire(prefab, prefab.ID, new Vector3(-3, -1, 0), m.transform.position);
        Do("wait 2");
        Assert.True(m.HP < 10000);
    }

    [Fact]
    public void J14_ShipComesInAndGoesAwaySplashesAndParticleBatch()
    {
        Continue();
        SpaceShip.Instance().waveV = 0;
        Do("click closeChoiceGBut", "wait 6");
        Assert.InRange(SpaceShip.Instance().transform.position.y, 4.1f, 4.2f);
        Monster m = SpawnMonster(0, 0, -2.35f, 10);
        m.OnHurt(100);
        Do("wait 1.5");
        Assert.Contains(UnityEngine.Object.FindObjectsOfType<Transform>(), t => t.name == "WaterVfx(Clone)");
        TestParticle particle = UnityEngine.Object.FindObjectsOfType<TestParticle>()[0];
        particle.test = true;
        Do("wait 0.1");
        Assert.Equal(50, UnityEngine.Object.FindObjectsOfType<Transform>().Count(t => t.name == "TestVfx(Clone)"));
        MonsterCommand.Instance().curMonsterList.Clear();
        Do("wait 2.5");
        Assert.InRange(SpaceShip.Instance().transform.position.y, 6, 6.1f);
    }

    [Fact]
    public void J15_EntryButtonsAskForTheirScenes()
    {
        Launch(entry: true);
        Assert.Contains("gui button: Push", Show());
        // GUI.Button measures y from the top as 720 minus the mouse y, so taps at y 570, 370 and
        // 170 land at GUI y 150, 350 and 550.
        Do("tap 400 570");
        Assert.Equal("AnalyticsEntry", Application.loadedLevelName);
        Do("tap 400 370");
        Assert.Equal("PushDemo", Application.loadedLevelName);
        Do("tap 400 170");
        Assert.Equal("SocialDemo", Application.loadedLevelName);
    }

    [Fact]
    public void J16_AnalyticsEventsAndRewardedAdsReachTheirStandIns()
    {
        Battle();
        // log has collected every message since the constructor subscribed, so messages from
        // earlier in the run count, not only those from this click.
        int coins = Game.coinNum;
        Do("click addCoinByADBut");
        Assert.Equal(coins + 50, Game.coinNum);
        Assert.Contains("log: umeng WaveEvent 2", log);
        Assert.Contains("log: rewarded ad watched", log);
    }
}
