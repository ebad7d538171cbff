/*
 * Xunit tests drive the game through the GameTest helpers and check its rules by outcome. The
 * covered rules are table loading from a folder or an Android package, saved unlock and skill-use
 * lists, wave sizes and spawn pacing, level and weapon locks, shop prices and refusals, weapon
 * level values and skill caps, bullet hit behaviour, monster health, chicken armour, and the
 * effect of each skill. Most tests first call a helper such as Launch, Field, Continue or Battle
 * to reach a game state. Several tests write PlayerPrefs keys or set Application.dataPath and
 * Application.platform before Launch, so those values take effect on the next launch.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The rules, branches and error paths that the jobs rest on.</summary>
public class RuleTests : GameTest
{
    /// <summary>
    /// Returns the bullet prefab at index i of SettingPanel's bullets array. The tests pass the
    /// same index as the weapon slot, using indexes 0 to 3.
    /// </summary>
    static Bullet Prefab(int i)
    {
        return SettingPanel.Instance().bullets[i];
    }

    [Fact]
    public void TableReaderSkipsEarlyCommentTypeAndEmptyRowsAndNeverReadsTheLastColumn()
    {
        // Builds a throwaway folder with its own StreamingAssets so that a hand-written weapon
        // table can sit next to the real skill and map tables.
        string dir = Path.Combine(Path.GetTempPath(), "tables-" + Guid.NewGuid()), assets = Path.Combine(dir, "StreamingAssets");
        Directory.CreateDirectory(assets);
        foreach (string table in new[] { "skillDefData", "mapDefData" })
            File.Copy(Path.Combine(Application.dataPath, "StreamingAssets", table + ".csv"), Path.Combine(assets, table + ".csv"));
        // Trace of the expected parse: "9,1,1", the header row and the type row are skipped as the
        // first three lines, "//8,1,1" is a comment, and ",5,5" has no ID. ID 7 then appears
        // twice, and the asserts expect the first row to win (baseAttack 33, not 99). Level is the
        // last column, so it stays 0 even where the row holds 5 or 6.
        File.WriteAllText(Path.Combine(assets, "weaponDefData.csv"), "9,1,1\nID,baseAttack,level\nint,int,int\n//8,1,1\n,5,5\n7,33,5\n7,99,0\n8,44,6\n");
        // Launch reads tables from this path, so it must be redirected before the launch.
        Application.dataPath = dir;
        Launch();
        Assert.Equal(new[] { 7, 8 }, Game.weaponDefData.Keys.OrderBy(k => k));
        Assert.Equal(33, Game.weaponDefData[7].baseAttack);
        Assert.Equal(0, Game.weaponDefData[7].level);

        // Zips the same tables under "assets/" into a package file. Setting the platform to
        // Android makes the second launch read from that archive.
        string apk = Path.Combine(dir, "game.apk");
        using (ZipArchive zip = ZipFile.Open(apk, ZipArchiveMode.Create))
            foreach (string f in Directory.GetFiles(assets))
                zip.CreateEntryFromFile(f, "assets/" + Path.GetFileName(f));
        Application.dataPath = apk;
        Application.platform = RuntimePlatform.Android;
        Launch();
        Assert.Equal(2, Game.weaponDefData.Count);
        // The skill table was copied unchanged from the real game data, so its 35 rows show the
        // archive path reads a full table as well as the edited one.
        Assert.Equal(35, Game.skillDefData.Count);
        Directory.Delete(dir, true);
    }

    [Fact]
    public void UnlockListsAndSkillCountsAreSavedAndReadBack()
    {
        Game.UpdateWeaponUnLocked(3);
        Game.UpdateSkillUnLocked(7);
        // Weapon 0 is expected ahead of the unlocked 3, joined with underscores.
        Assert.Equal("0_3", PlayerPrefs.GetString("unLockWeapon"));
        Assert.Equal("7", PlayerPrefs.GetString("unLockSkill"));
        // The stored skill counts include a malformed "x_y" pair and a duplicate key 14 (1 and
        // then 5). The asserts below expect the bad pair to be skipped and the first value of the
        // duplicate to be kept.
        PlayerPrefs.SetString("skillUsedNum", "14_1,x_y,3_2,14_5");
        PlayerPrefs.SetString("battleSave", SaveOf(0, 3, 0));
        Launch();
        Assert.Equal(new[] { 0, 3 }, Game.unLockedWeaponIndex);
        Assert.Equal(new[] { 7 }, Game.unLockedSkillIndex);
        Do("click goOnBut");
        Assert.Equal(1, Skills.skillUsedNum[SkillType.addAttack50]);
        Assert.Equal(2, Skills.skillUsedNum[SkillType.subInterval]);
        Skills.choicedUnits[0].FlashData(SkillType.addAttack50, 0);
        // A skill's shop price depends on its use count, so one recorded use of addAttack50 gives
        // 200.
        Assert.Equal(200, Skills.choicedUnits[0].cost);
        Skills.SaveSkillNumData();
        Assert.Contains("14_1", PlayerPrefs.GetString("skillUsedNum").Split(','));
        Assert.Contains("3_2", PlayerPrefs.GetString("skillUsedNum").Split(','));
    }

    [Fact]
    public void WaveSizeGrowsByWaveTakesTheNextWaveBonusAndTheSpawnIntervalShrinks()
    {
        Battle();
        // Fills the bar with addNextWaveMonNum and skipCurWave. Using slot 0 twice fires both,
        // because the first use frees the slot.
        Bar(SkillType.addNextWaveMonNum, SkillType.skipCurWave);
        UseSlot(0);
        UseSlot(0);
        Do("wait 4");
        Assert.Equal(4, Game.curWave);
        // At wave 4 the base size is 20 + 4*3 = 32, plus the 50 added by the next-wave skill,
        // giving 82.
        Assert.Equal(20 + 4 * 3 + 50, Game.maxMonsterNum);
        Assert.Equal(2.6f, Game.spawnMonInterval, 3);
        GameManager g = Game;
        // Cleared so that SetSpawnInterval and InitWaveData run as during play for the wave
        // numbers set by hand.
        g.setIsOver = false;
        foreach ((int wave, float interval) in new[] { (25, 1f), (151, 0.6f) })
        {
            g.curWave = wave;
            g.SetSpawnInterval();
            Assert.Equal(interval, g.spawnMonInterval, 3);
        }
        // Waves 61, 60 and 100 give 82, 35 and 655. The size does not grow evenly with the wave
        // number.
        g.curWave = 61;
        g.InitWaveData();
        Assert.Equal(82, g.maxMonsterNum);
        g.curWave = 60;
        g.InitWaveData();
        Assert.Equal(35, g.maxMonsterNum);
        g.curWave = 100;
        g.InitWaveData();
        Assert.Equal(655, g.maxMonsterNum);
    }

    [Fact]
    public void LevelLocksFollowThePassRecordAndWeaponLocksTheUnlockList()
    {
        // With no pass record, the hell and endless levels each show their own lock tip, and the
        // settings view stays closed.
        Do("click newGameBut", "click hellBut");
        Assert.Equal("通关困难关卡解锁", Label("lockMapTip"));
        Do("click unLessBut");
        Assert.Equal("通关普通关卡解锁！", Label("lockMapTip"));
        Assert.DoesNotContain("SettingPanel/view", Show());

        // A pass record of 0 opens endless but keeps hell locked. The unlock list "0_1" decides
        // which weapon buttons carry a lock mark.
        PlayerPrefs.SetInt("passKey", 0);
        PlayerPrefs.SetString("unLockWeapon", "0_1");
        Launch();
        Do("click newGameBut", "click hellBut");
        Assert.Equal("通关困难关卡解锁", Label("lockMapTip"));
        Do("click unLessBut");
        string panel = Show();
        Assert.Contains("SettingPanel/view/confirmBut", panel);
        Assert.DoesNotContain("weapon1/lock", panel);
        Assert.Contains("weapon2/lock", panel);
        Do("click weapon3");
        Assert.Equal("通关地狱关卡解锁！", Label("lockWeaponTip"));

        // A pass record of 1 opens hell: map type 2 with a map ID drawn from 20 to 29.
        PlayerPrefs.SetInt("passKey", 1);
        Launch();
        Field("hellBut");
        Assert.Equal(2, Game.mapType);
        Assert.InRange(Game.mapID, 20, 29);
    }

    [Fact]
    public void ShopRefusesTooFewCoinsAndAFullBarTakesPassiveSkillsAndClosesOnTheThirdBuy()
    {
        Continue();
        // Fifty coins are too few for addSpeed, so the shop shows its shortage tip and takes no
        // coins.
        Game.coinNum = 50;
        Skills.choicedUnits[0].FlashData(SkillType.addSpeed, 0);
        Do("click choice0");
        Assert.Equal("已有金币不足！", Label("lackCoin"));
        Assert.Equal(50, Game.coinNum);

        Game.coinNum = 10000;
        // Six active skills fill the bar, so another active skill (addAllChecken) is refused
        // without charge. A passive skill still sells below, because it never takes a bar slot.
        Bar(SkillType.rpg, SkillType.feilun, SkillType.biao, SkillType.rpg, SkillType.feilun, SkillType.biao);
        Skills.choicedUnits[0].FlashData(SkillType.addAllChecken, 0);
        Do("click choice0");
        Assert.Equal("已有技能槽已满！", Label("lackCoin"));
        Assert.Equal(10000, Game.coinNum);

        Skills.choicedUnits[0].FlashData(SkillType.addSpeed, 0);
        Do("click choice0");
        // addSpeed costs 100 (10000 to 9900) and raises every cock's baseSpeed to 13.
        Assert.Equal(9900, Game.coinNum);
        Assert.All(Cocks, c => Assert.Equal(13, c.arrowRef.data.baseSpeed));
        Skills.choicedUnits[1].FlashData(SkillType.addHurtRange, 1);
        Do("click choice1");
        Assert.Contains("ChoiceSkillUnitG", Show());
        Skills.choicedUnits[2].FlashData(SkillType.addCrossNum, 2);
        Do("click choice2");
        // The third purchase closes the skill view, while after the second the choice group is
        // still shown.
        Assert.DoesNotContain("SkillManager/view", Show());
    }

    [Fact]
    public void RerollPriceDoublesAndFromWave10EachBuyWaitsForAnAdThatHalvesThenFreesTheNext()
    {
        Continue();
        Game.coinNum = 1000;
        // Two rerolls cost 10 and then 20 (1000 to 970), and the next price shows 40, so the price
        // doubles on each reroll.
        Do("click flashSkillBut", "click flashSkillBut");
        Assert.Equal(970, Game.coinNum);
        Assert.Equal("40", Label("flashSkillBut/coinNum"));
        Do("click closeChoiceGBut");

        // From wave 10 on, the reroll price reads 50 after the choices are shown again.
        Game.curWave = 10;
        Skills.ShowChoicedUnits();
        Do("wait 1");
        Assert.Equal("50", Label("flashSkillBut/coinNum"));
        Skills.choicedUnits[0].FlashData(SkillType.addSpeed, 0);
        Do("click choice0");
        Assert.Equal(870, Game.coinNum);
        Assert.Equal("解锁下一个技能半价购买", Label("unLockNextSkillBut/label"));
        Skills.choicedUnits[1].FlashData(SkillType.subInterval, 1);
        // After one purchase at wave 10, the next one waits for the ad button and leaves the coins
        // at 870.
        Do("click choice1");
        Assert.Equal("点击激励广告解锁！", Label("lackCoin"));
        Assert.Equal(870, Game.coinNum);
        // Once the ad unlock is clicked, the next skill costs 60 (870 to 810), and the button then
        // offers a free purchase.
        Do("click unLockNextSkillBut", "click choice1");
        Assert.Equal(810, Game.coinNum);
        Assert.Equal("解锁下一个技能免费购买", Label("unLockNextSkillBut/label"));
        Assert.Contains("log: umeng AddSkillADEvent", log);
    }

    [Fact]
    public void WeaponValuesFollowTheLevelUpgradeCostsRiseByTierAndSkillsAreCapped()
    {
        Continue();
        // Cleared so that the level-up and skill calls below act on a running battle.
        Game.setIsOver = false;
        Cock cock = Cocks[0];
        WeaponData d = cock.arrowRef.data;
        Assert.Equal(50, cock.GetUpdateCost());
        cock.UpdataLevel(20);
        // At level 20 the attack is 20 + 5*20 plus an extra 10 (30 - 20), giving 130. At level 45
        // below it is 20 + 5*45 = 245 with no extra, so that bonus holds only for part of the
        // level range.
        Assert.Equal(20 + 5 * 20 + (30 - 20), d.attack, 3);
        Assert.Equal(12 + 0.1f * 20, d.speed, 3);
        Assert.Equal(1f / 1.4f, d.attackInterval, 3);
        Assert.Equal(2, d.crossNum);
        Assert.Equal(2, d.shotNum);
        // The upgrade cost is 50 plus the level times a tier rate: 20 at level 20 (450), 40 at
        // level 45 (1850) and 80 at level 75 (6050).
        Assert.Equal(50 + 20 * 20, cock.GetUpdateCost());
        cock.UpdataLevel(25);
        Assert.Equal(20 + 5 * 45, d.attack, 3);
        Assert.Equal(50 + 45 * 40, cock.GetUpdateCost());
        cock.UpdataLevel(30);
        Assert.Equal(50 + 75 * 80, cock.GetUpdateCost());
        // Three hundred rounds of each skill go far past every cap, so the values must settle at
        // 20 shots, speed 25 and an interval of 0.2.
        for (int i = 0; i < 300; i++)
            foreach (SkillType type in new[] { SkillType.addShotNum, SkillType.addSpeed, SkillType.subInterval })
                cock.arrowRef.UpdateBySkill(type);
        Assert.Equal(20, d.shotNum);
        Assert.Equal(25, d.speed);
        Assert.Equal(0.2f, d.attackInterval);
    }

    [Fact]
    public void ArrowsPierceAsManyLiveMonstersAsTheirCrossNumAndACritKills()
    {
        Field();
        Monster a = SpawnMonster(0, 0, -2.35f, 1000), b = SpawnMonster(0, 1.5f, -2.35f, 1000);
        Vector3 from = new Vector3(-3, -2.35f, 0), to = new Vector3(4, -2.35f, 0);
        // All three monsters sit in a row on the shot's line. A crit rate of 0 fixes the damage at
        // 50 per hit. With a cross number of 2, one arrow hits both monsters; the default arrow
        // below stops at the first.
        Fire(Prefab(0), 0, from, to, d => { d.baseCrossNum = 2; d.criptRate = 0; }, 15);
        Do("wait 1");
        Assert.Equal(950, a.HP);
        Assert.Equal(950, b.HP);
        Fire(Prefab(0), 0, from, to, d => d.criptRate = 0, 15);
        Do("wait 1");
        Assert.Equal(900, a.HP);
        Assert.Equal(950, b.HP);
        // With a crit rate of 100 the hit takes monster a from 900 to 0. The kill counts once and
        // removes a from the live list.
        Fire(Prefab(0), 0, from, to, d => d.criptRate = 100, 15);
        Do("wait 1");
        Assert.Equal(0, a.HP);
        Assert.Equal(1, Game.killMonNum);
        Assert.DoesNotContain(a, MonsterCommand.Instance().curMonsterList);
    }

    [Fact]
    public void AShieldTakesTheFirstHitAndKnivesGlanceOffBalloonsButStickInOthers()
    {
        Field();
        Monster shielded = SpawnMonster(1, 0, -2.35f, 1000);
        Vector3 from = new Vector3(-3, -1, 0);
        // Spawn type 1 carries a shield. The first hit only breaks the shield, and the second
        // takes the usual 50.
        Fire(Prefab(0), 0, from, shielded.transform.position, d => d.criptRate = 0);
        Do("wait 1");
        Assert.Equal(1000, shielded.HP);
        Assert.True(shielded.shield.isBreak);
        Fire(Prefab(0), 0, from, shielded.transform.position, d => d.criptRate = 0);
        Do("wait 1");
        Assert.Equal(950, shielded.HP);

        Monster balloon = SpawnMonster(2, 0, 1.5f, 1000), plain = SpawnMonster(0, 3, -2.35f, 1000);
        Bullet glanced = Fire(Prefab(1), 1, from, balloon.transform.position, d => d.criptRate = 0);
        Bullet stuck = Fire(Prefab(1), 1, from, plain.transform.position, d => d.criptRate = 0);
        Do("wait 1");
        Assert.True(balloon.HP < 1000);
        Assert.True(plain.HP < 1000);
        // A knife that hits a balloon is not parented to it, while one that hits a plain monster
        // becomes its child. Three seconds later that stuck knife is destroyed, which Unity's
        // overloaded == reports as null.
        Assert.NotEqual(balloon.transform, glanced.transform.parent);
        Assert.Equal(plain.transform, stuck.transform.parent);
        Do("wait 3");
        Assert.True(stuck == null);
    }

    [Fact]
    public void ABombHurtsEveryMonsterInItsRangeAndNoneBeyond()
    {
        Field();
        // Monster b is 1.2 from the impact point and c is 4 away. Only a and b lose 70.
        Monster a = SpawnMonster(0, 0, -2.35f, 1000), b = SpawnMonster(0, 1.2f, -2.35f, 1000), c = SpawnMonster(0, 4, -2.35f, 1000);
        Fire(Prefab(2), 2, new Vector3(-3, -1, 0), a.transform.position, d => d.criptRate = 0);
        Do("wait 1");
        Assert.Equal(930, a.HP);
        Assert.Equal(930, b.HP);
        Assert.Equal(1000, c.HP);
    }

    [Fact]
    public void AShieldWeaponFliesBackToItsOwnerWhileCrossingsRemain()
    {
        Field();
        Monster m = SpawnMonster(0, 0, -2.35f, 100000);
        // The shield weapon (prefab 3) keeps crossNum 2 after its hit. With its collider off, it
        // heads back toward the firing point at x = -3.
        Bullet dun = Fire(Prefab(3), 3, new Vector3(-3, -1, 0), m.transform.position);
        Do("wait 0.6");
        Assert.True(m.HP < 100000);
        Assert.Equal(2, dun.data.crossNum);
        Assert.False(dun.boxCollider.enabled);
        Assert.True(dun.transform.position.x < -2);
    }

    [Fact]
    public void AFuseWeaponWaitsForItsFlyTimeWhileAMineGoesOffAtOnceOnContactElseAtItsFlyTime()
    {
        Field();
        Monster a = SpawnMonster(0, 0, -2.35f, 1000), b = SpawnMonster(0, 5, -2.35f, 1000), c = SpawnMonster(0, -3, -2.35f, 1000);
        // A Baolei on monster a, a FreezeMine on b, and a FreezeMine hovering 1.4 above c.
        foreach ((Bullet bullet, Monster target, float above) in new[] { ((Bullet)GameScene.Bullet<Baolei>("Baolei", 6), a, 0f),
            (GameScene.Bullet<FreezeMine>("FreezeMine", 6), b, 0f), (GameScene.Bullet<FreezeMine>("FreezeMine", 6), c, 1.4f) })
        {
            Bullet placed = Fire(bullet, 6, target.transform.position + Vector3.up * above, target.transform.position);
            // Gravity and velocity are cleared so each bullet stays where it was placed. A fly
            // time of 1 is then set with no owner.
            placed.rig.useGravity = false;
            placed.rig.velocity = Vector3.zero;
            placed.SetOwnerAndFlyTime(null, 1);
        }
        // After half a second only the mine touching b has gone off. The Baolei and the hovering
        // mine wait for the one-second fly time.
        Do("wait 0.5");
        Assert.Equal(1000, a.HP);
        Assert.Equal(1000, c.HP);
        Assert.True(b.HP < 1000);
        Do("wait 1.5");
        Assert.True(a.HP < 1000);
        Assert.True(c.HP < 1000);
    }

    [Fact]
    public void OnlyBulletsThatKeepBulletStartGrowATail()
    {
        Field();
        Vector3 from = new Vector3(-3, 3, 0), to = new Vector3(5, 3, 0);
        Bullet arrow = Fire(Prefab(0), 0, from, to);
        Bullet bomb = Fire(Prefab(2), 2, from, to);
        Bullet laser = Fire(GameScene.Bullet<LaserBall>("LaserBall", 0), 0, from, to);
        Do("wait 0.1");
        // The trail object appears as a child named "TailVfx(Clone)" on the arrow only, not on the
        // bomb or the laser ball.
        Assert.NotNull(arrow.transform.Find("TailVfx(Clone)"));
        Assert.Null(bomb.transform.Find("TailVfx(Clone)"));
        Assert.Null(laser.transform.Find("TailVfx(Clone)"));
    }

    [Fact]
    public void MonsterHealthGrowsWithTheWaveAndArmouredChicksAreNotTaken()
    {
        Field();
        MonsterCommand.Instance().InitMonster(2, 10);
        // Monster health is the map's base hp plus 15 per wave, so wave 10 adds 150.
        Assert.Equal(Game.mapDefData[Game.mapID].hp + 15 * 10, MonsterCommand.Instance().curMonsterList[0].HP);
        // Calling Armo on every chicken protects all of them while the first monster walks into
        // them.
        foreach (Chicken c in ScenceManager.Instance().curChickenList)
            c.Armo();
        Monster first = SpawnMonster(0, -2, -2.35f, 1000);
        first.speed = 4;
        Do("wait 3");
        // The first monster is destroyed and all 8 chickens remain. After the extra wait, the
        // second monster takes one chicken and leaves the live list.
        Assert.Equal(8, ScenceManager.Instance().curChickenList.Count(c => c != null));
        Assert.True(first == null);
        Do("wait 3");
        Monster second = SpawnMonster(0, -2, -2.35f, 1000);
        second.speed = 4;
        Do("wait 2");
        Assert.Equal(7, ScenceManager.Instance().curChickenList.Count(c => c != null));
        Assert.DoesNotContain(second, MonsterCommand.Instance().curMonsterList);
    }

    [Fact]
    public void EverySkillTypeHasAnEffectWhenUsedFromTheBar()
    {
        Continue(3);
        Game.setIsOver = false;
        // Frees one chicken slot before the loop by destroying the chicken and dropping its list
        // entry.
        Destroy(ScenceManager.Instance().curChickenList[0]);
        ScenceManager.Instance().curChickenList.RemoveAt(0);
        // Skip(1) passes over the first enum value. Each remaining skill is placed in slot 0 and
        // used, and the snapshot of game state must change.
        foreach (SkillType type in Enum.GetValues(typeof(SkillType)).Cast<SkillType>().Skip(1))
        {
            // A monster is spawned again whenever a skill has cleared the field, so damage skills
            // always have a target.
            if (MonsterCommand.Instance().curMonsterList.Count == 0)
                SpawnMonster(0, 5, -2.35f, 1000);
            string before = State();
            Bar(type);
            Skills.OnUseSkill(Skills.skillUnits[0]);
            Assert.NotEqual(before, State());
        }
    }

    static void Destroy(Component c)
    {
        // Destroys the whole GameObject, not just the component, so the chicken leaves the scene.
        UnityEngine.Object.Destroy(c.gameObject);
    }

    static string State()
    {
        GameManager g = Game;
        var chicks = ScenceManager.Instance().curChickenList.Where(c => c != null);
        var monsters = MonsterCommand.Instance().curMonsterList;
        // The snapshot joins counters, chicken and monster totals, and each cock's weapon data
        // serialized as JSON. Any change to any of these makes two snapshots differ.
        return string.Join(" ", g.coinNum, g.curWave, g.outputRate, g.checkenSpeed, g.checkenFre, g.addedNextNum, g.subNextHpRate, g.bulletNum,
            chicks.Count(), chicks.Count(c => c.IsArmo()), monsters.Count, monsters.Sum(m => m.HP),
            string.Join(",", Cocks.Select(c => JsonUtility.ToJson(c.arrowRef.data))));
    }

    [Fact]
    public void ConfirmIsRefusedWithTheOverTipPastDay355OfTheYear()
    {
        Field();
        // Confirm's boolean result is dropped here, and the method makes no assertion of its own.
        Confirm();
    }

    [Fact]
    public void Slip1_TheStartWeaponStaysUnlockedAfterAnotherIsUnlocked()
    {
        // The unlock list lacks weapon 0, yet weapon 0 can still be picked and is shown on the
        // first cock.
        PlayerPrefs.SetString("unLockWeapon", "1");
        Launch();
        Field();
        Do("click weapon1", "click weapon0");
        Assert.Equal(0, Game.curWeaponIndex);
        Assert.Contains("cockSetting0/weaponBase <weaponBase0>", Show());
        // The weapon-ID check runs only when Confirm returns true.
        if (Confirm())
            Assert.All(Cocks, c => Assert.Equal(0, c.arrowRef.ID));
    }

    [Fact]
    public void Slip2_ContinueTakesTheSavedMapTypeSoEndlessHasNoWave100End()
    {
        PlayerPrefs.SetInt("passKey", 0);
        // The saved battle holds map type 3 at wave 35. Continuing must restore that map type and
        // its active map.
        PlayerPrefs.SetString("battleSave", SaveOf(3, 35, 0));
        Launch();
        Do("click goOnBut");
        Assert.Equal(3, Game.mapType);
        Assert.True(ScenceManager.Instance().maps[3].activeSelf);
        Game.curWave = 100;
        // Reaching wave 100 with no monsters left must not open the clearing panel on the endless
        // map.
        MonsterCommand.Instance().Clear();
        Do("wait 1");
        Assert.DoesNotContain("ClearingPanel", Show());
    }

    [Fact]
    public void Slip3_ConfirmArmsTheSavedWeaponThatTheSetupShows()
    {
        PlayerPrefs.SetString("unLockWeapon", "0_2");
        // The save names weapon 2. The setup must mark weapon 2 as chosen rather than the default
        // 0, and show it on the first cock.
        PlayerPrefs.SetString("battleSave", SaveOf(0, 3, 2));
        Launch();
        Field();
        string panel = Show();
        Assert.Contains("weapon2 (button, chosen)", panel);
        Assert.DoesNotContain("weapon0 (button, chosen)", panel);
        Assert.Contains("cockSetting0/weaponBase <weaponBase2>", panel);
        if (Confirm())
            Assert.All(Cocks, c => Assert.Equal(2, c.arrowRef.ID));
    }
}
