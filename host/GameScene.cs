/*
 * Builds the whole game scene in code: cameras, colliders, managers, the objects copied at run
 * time, and every UI panel, with each widget under the child name the panel scripts expect. Build
 * and BuildEntry each create an inactive root, attach everything to it, and activate it only at
 * the end, so no Awake runs before the fields it reads are set. Objects that are copied at run
 * time sit under the shared prefabs holder, which stays inactive. The helpers Go, Box, Label,
 * Sprite and Button make each object with its layer, local position and active state.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityStandardAssets.ImageEffects;

/// <summary>
/// Builds in code what the Unity scene held: every object, widget, child name and prefab that the
/// scripts look up, with blank placeholders for art and effects. Everything is wired under an
/// inactive root first and then activated, as Unity loads a scene.
/// </summary>
public static class GameScene
{
    /// <summary>
    /// Layer numbers used both for the objects made here and for the collision rules in Build;
    /// BackgroundLayer is cut off from every layer.
    /// </summary>
    public const int BulletLayer = 9, MonsterLayer = 10, GroundLayer = 11, BackgroundLayer = 8, WaterLayer = 4;
    /// <summary>
    /// Holder for objects that are copied at run time rather than used directly; Bullet&lt;T&gt;
    /// and Blank also put their objects here, so Build sets it before either is called.
    /// </summary>
    static Transform prefabs;

    public static GameObject Build()
    {
        Engine.Clear();
        GameObject root = Go("Scene", null);
        // The root stays inactive while everything is wired: adding a component to an active
        // object runs its Awake at once, and ClearingPanel.Awake, for one, reads reviveBut and
        // homeBut, which are assigned only after AddComponent returns.
        root.SetActive(false);
        Transform r = root.transform;
        prefabs = Go("Prefabs", r).transform;
        // Switched off on its own, so it remains inactive after the root is activated, and the
        // scripts on these originals do not run.
        prefabs.gameObject.SetActive(false);
        BuildCameras(r);
        // Bullets pass through each other, and monsters pass through each other; the loop over all
        // 32 layers leaves the background with no collisions at all, itself included.
        Physics.IgnoreLayerCollision(BulletLayer, BulletLayer);
        Physics.IgnoreLayerCollision(MonsterLayer, MonsterLayer);
        for (int i = 0; i < 32; i++)
            Physics.IgnoreLayerCollision(BackgroundLayer, i);

        // Solid ground 40 wide, with its top at y -3, since the one-unit box is centred at -3.5.
        Box(Go("Ground", r, new Vector3(0, -3.5f, 0), GroundLayer), new Vector3(40, 1, 4), false);
        Box(Go("Background", r, new Vector3(0, 0, 5), BackgroundLayer), new Vector3(40, 20, 1), false);
        GameObject water = Go("WaterPlane", r, new Vector3(0, -6, 0), WaterLayer);
        // The water box is a trigger, unlike the ground, so objects pass into it instead of
        // resting on it.
        Box(water, new Vector3(40, 1, 4), true);
        water.AddComponent<WaterPlane>().waterVfx = Blank("WaterVfx").transform;

        Go("GameManager", r).AddComponent<GameManager>();
        Go("ADManager", r).AddComponent<ADManager>();
        Go("UmengManager", r).AddComponent<UmengManager>();
        Go("SpaceShip", r, new Vector3(1.2f, 6, 19)).AddComponent<SpaceShip>();
        TestParticle particle = Go("TestParticle", r).AddComponent<TestParticle>();
        particle.testVfx = Blank("TestVfx");
        particle.spriteObj = Blank("TestSprite");

        ScenceManager scence = Go("ScenceManager", r).AddComponent<ScenceManager>();
        for (int i = 0; i < 4; i++)
        {
            // Four cockT transforms stacked at x -7: for i = 0..3, y = -2.5 + 1.5i gives -2.5, -1,
            // 0.5 and 2.
            scence.cockTList.Add(Go("cockT" + i, scence.transform, new Vector3(-7, -2.5f + 1.5f * i, 0)).transform);
            scence.cockPrefabs.Add(Go("cock" + i, prefabs).AddComponent<Cock>());
            scence.maps.Add(Go("map" + i, scence.transform));
        }
        for (int i = 0; i < 3; i++)
            scence.checkenPrefabs.Add(Go("checken" + i, prefabs).AddComponent<Chicken>());
        // Chickens pick targets within Chicken.range of this x, so with a range of 1.25 they stay
        // between x -5.5 and -3.
        scence.checkenT = Go("checkenT", scence.transform, new Vector3(-4.25f, -2.7f, 0)).transform;

        // The two ground monsters start at y -2.35 and the one later flagged isQiqiu at 0.5; all
        // three are originals under prefabs.
        List<Monster> monsters = new List<Monster> { Monster("monster", -2.35f), Monster("shieldMonster", -2.35f), Monster("qiqiuMonster", 0.5f) };
        // Only the second monster gets a Shield child; Monster.OnHurt lets that shield absorb one
        // whole hit.
        monsters[1].shield = Go("shield", monsters[1].transform).AddComponent<Shield>();
        monsters[2].isQiqiu = true;
        MonsterCommand command = Go("MonsterCommand", r).AddComponent<MonsterCommand>();
        command.spawnT = Go("spawnT", command.transform, new Vector3(9.5f, 0, 0)).transform;
        // monsterUnitList holds the plain monster five times and nothing else; the shield and
        // isQiqiu monsters are handed only to SettingPanel as monterPrefabs.
        for (int i = 0; i < 5; i++)
            command.monsterUnitList.Add(monsters[0]);

        // The UI is built 10000 units to the right, where the UI Camera looks, well away from the
        // main camera's view at the origin.
        Transform ui = Go("UIRoot", r, new Vector3(10000, 0, 0)).transform;
        // Panels are built in this order, which is also their child order, so Host's depth-first
        // searches meet StarGamePanel's widgets first.
        BuildStarGamePanel(ui);
        BuildSettingPanel(ui, monsters);
        BuildBattleAndSkills(ui);
        BuildClearingPanel(ui);
        BuildCockInfoPanel(ui);
        BuildExitPanel(ui);

        // Activating the root runs Awake on every component whose object is active in the
        // hierarchy; objects built inactive, and everything under prefabs, wait until they are
        // switched on.
        root.SetActive(true);
        return root;
    }

    /// <summary>The Entry scene: a camera and the Entry script.</summary>
    public static GameObject BuildEntry()
    {
        Engine.Clear();
        GameObject root = Go("Scene", null);
        // As in Build, the root is inactive while components are added, so Entry wakes only after
        // Camera.main is set.
        root.SetActive(false);
        Camera.main = Go("Main Camera", root.transform, new Vector3(0, 0, -10)).AddComponent<Camera>();
        Go("Entry", root.transform).AddComponent<Entry>();
        root.SetActive(true);
        return root;
    }

    static void BuildCameras(Transform r)
    {
        GameObject main = Go("Main Camera", r, new Vector3(0, 0, -10));
        Camera.main = main.AddComponent<Camera>();
        main.AddComponent<BlurOptimized>().enabled = false;
        GameObject uiCamera = Go("UI Camera", r, new Vector3(10000, 0, -10));
        UICamera.currentCamera = uiCamera.AddComponent<Camera>();
        // Half of Screen.height as the orthographic size makes the visible height Screen.height
        // units, one unit per pixel; with integer division, a height of 721 gives 360.
        UICamera.currentCamera.orthographicSize = Screen.height / 2;
        uiCamera.AddComponent<UICamera>();
    }

    static void BuildStarGamePanel(Transform ui)
    {
        StarGamePanel p = Go("StarGamePanel", ui).AddComponent<StarGamePanel>();
        p.view = Go("view", p.transform);
        p.mask = Sprite("mask", p.view.transform, "");
        p.butG = Go("butG", p.view.transform);
        p.goOnBut = Button("goOnBut", p.butG.transform, "继续游戏");
        p.newGameBut = Button("newGameBut", p.butG.transform, "新游戏");
        // The level choice group starts hidden; at first only the view and its butG buttons are
        // active.
        p.choiceLevelG = Go("choiceLevelG", p.view.transform, default, 0, false);
        p.normalBut = Button("normalBut", p.choiceLevelG.transform, "普通");
        p.hardBut = Button("hardBut", p.choiceLevelG.transform, "困难");
        p.hellBut = Button("hellBut", p.choiceLevelG.transform, "地狱");
        p.unLessBut = Button("unLessBut", p.choiceLevelG.transform, "无尽");
        foreach (UIButton b in new[] { p.hardBut, p.hellBut, p.unLessBut })
            Sprite("lock", b.transform, "lock");
        p.lockMapTip = Label("lockMapTip", p.view.transform);
        // Alpha 0 keeps the tip out of Host.Show output, which skips widgets whose alpha,
        // multiplied up the parent chain, is 0.01 or less.
        p.lockMapTip.alpha = 0;
    }

    static void BuildSettingPanel(Transform ui, List<Monster> monsters)
    {
        SettingPanel p = Go("SettingPanel", ui).AddComponent<SettingPanel>();
        p.view = Go("view", p.transform);
        Transform v = p.view.transform;
        p.OverTip = Go("OverTip", v);
        Label("Label", p.OverTip.transform, "试玩已结束");
        // Weapon names serve both as bullet object names and as weapon button labels; the index i
        // is also the bullet ID.
        string[] names = { "Arrow", "FlyKnife", "ArrowBomb", "Dun" };
        List<Texture> bases = new List<Texture>();
        for (int i = 0; i < 4; i++)
        {
            // Weapon IDs 0 to 3 follow the names array; the single cast to Bullet on the last
            // branch gives the nested conditional the common type Bullet.
            p.bullets.Add(i == 0 ? Bullet<Arrow>(names[i], i) : i == 1 ? Bullet<FlyKnife>(names[i], i) : i == 2 ? Bullet<ArrowBomb>(names[i], i) : (Bullet)Bullet<Dun>(names[i], i));
            bases.Add(new Texture { name = "weaponBase" + i });
        }
        for (int i = 0; i < 4; i++)
        {
            UIButton b = Button("weapon" + i, v, names[i]);
            // All four weapon toggles share group 1, so choosing one clears the others; Host.Show
            // marks the chosen one.
            b.gameObject.AddComponent<UIToggle>().group = 1;
            b.gameObject.AddComponent<ChoiceWeaponUnit>().lockIcon = Sprite("lock", b.transform, "lock");
            p.weaponBut.Add(b);
            CockSettingUnit unit = Go("cockSetting" + i, v).AddComponent<CockSettingUnit>();
            unit.weapojnBase = Go("weaponBase", unit.transform).AddComponent<UITexture>();
            // The four units share one list object, not four copies.
            unit.weaponBaseList = bases;
            p.cockSettingUnits.Add(unit);
        }
        p.monterPrefabs = monsters;
        p.monsters = new List<UIButton>();
        for (int i = 0; i < 5; i++)
        {
            UIButton b = Button("monster" + i, v, null);
            Sprite("icon", b.transform, "");
            p.monsters.Add(b);
        }
        p.confirmBut = Button("confirmBut", v, "确认");
        p.lockWeaponTip = Label("lockWeaponTip", v);
        p.lockWeaponTip.alpha = 0;
    }

    static void BuildBattleAndSkills(Transform ui)
    {
        BattlePanel p = Go("BattlePanel", ui).AddComponent<BattlePanel>();
        // The battle view starts hidden, and so do the stats and the skill bar built inside it.
        p.view = Go("view", p.transform, default, 0, false);
        Transform v = p.view.transform;
        p.wave = Label("wave", v);
        p.killMonNum = Label("killMonNum", v);
        p.bulletNum = Label("bulletNum", v);
        p.checkenNum = Label("checkenNum", v);
        p.coinNum = Label("coinNum", v);
        p.energyNum = Label("energyNum", v);
        p.adCoinNum = Label("adCoinNum", v);
        p.addCoinByADBut = Button("addCoinByADBut", v, "看广告得金币");
        p.showInfoBut = Button("showInfoBut", v, "公鸡信息");
        p.specailButA = Button("specailButA", v, null);
        p.specailButB = Button("specailButB", v, null);
        p.specailButC = Button("specailButC", v, null);
        p.speedBut = Button("speedBut", v, "×1");
        p.settingBut = Button("settingBut", v, "设置");
        p.showTestBut = Button("showTestBut", v, null);
        p.testG = Go("testG", v);
        p.addTenWave = Button("addTenWave", p.testG.transform, "+10波");
        p.addMillionCoin = Button("addMillionCoin", p.testG.transform, "+100000金币");
        p.addLevel = Button("addLevel", p.testG.transform, "+9级");
        p.warringLabel = Label("warringLabel", v);
        // pauseBut hangs from the panel rather than from view, so hiding the view leaves it alone;
        // it starts inactive.
        p.pauseBut = Button("pauseBut", p.transform, null);
        p.pauseBut.gameObject.AddComponent<UISprite>();
        Sprite("pauseIcon", p.pauseBut.transform, "play");
        p.pauseBut.gameObject.SetActive(false);
        p.pauseWin = Go("pauseWin", p.transform, default, 0, false);
        PauseWin win = p.pauseWin.AddComponent<PauseWin>();
        win.adBut = Button("adBut", p.pauseWin.transform, "看广告得金币");
        win.close = Button("close", p.pauseWin.transform, "继续");
        p.pauseAdCoinNum = Label("pauseAdCoinNum", p.pauseWin.transform);
        // 27 slots in the pause window, each with an icon and a count label, added to
        // win.skillUnits in order.
        for (int i = 0; i < 27; i++)
        {
            ShowSkillUnit s = Go("usedSkill" + i, p.pauseWin.transform).AddComponent<ShowSkillUnit>();
            s.icon = Sprite("icon", s.transform, "");
            s.numLable = Label("num", s.transform);
            win.skillUnits.Add(s);
        }

        // SkillManager sits beside the panels under UIRoot, but its skill bar is built further
        // down, inside BattlePanel's view.
        SkillManager m = Go("SkillManager", ui).AddComponent<SkillManager>();
        m.view = Go("view", m.transform, default, 0, false);
        m.ChoiceSkillUnitG = Go("ChoiceSkillUnitG", m.view.transform);
        m.choicedUnits = new List<ChoiceSkillUnit>();
        for (int i = 0; i < 3; i++)
        {
            UIButton b = Button("choice" + i, m.ChoiceSkillUnitG.transform, null);
            ChoiceSkillUnit c = b.gameObject.AddComponent<ChoiceSkillUnit>();
            c.icon = Sprite("icon", b.transform, "");
            c.nameLabel = Label("name", b.transform);
            c.ad = Sprite("ad", b.transform, "ad");
            c.coinNum = Label("coinNum", b.transform);
            m.choicedUnits.Add(c);
        }
        m.countDown = Label("countDown", m.view.transform);
        m.closeChoiceGBut = Button("closeChoiceGBut", m.view.transform, "关闭");
        m.flashSkillBut = Button("flashSkillBut", m.view.transform, "刷新");
        // This label is kept in no field, so it can only be reached by its child name under
        // flashSkillBut; the same holds for the label under unLockNextSkillBut.
        Label("coinNum", m.flashSkillBut.transform);
        m.unLockNextSkillBut = Button("unLockNextSkillBut", m.view.transform, null);
        Label("label", m.unLockNextSkillBut.transform);
        m.addCoinNum = Label("addCoinNum", m.view.transform);
        m.lackCoin = Label("lackCoin", m.view.transform);
        m.lackCoin.gameObject.SetActive(false);
        m.skillIocn = Sprite("skillIcon", m.transform, "");
        m.skillIocn.gameObject.SetActive(false);
        // Skill weapons take IDs 4, 5 and 6, after the four player weapons 0 to 3.
        m.feilun = Bullet<Feilun>("Feilun", 4);
        m.biao = Bullet<Biao>("Biao", 5);
        m.rpg = Bullet<RPG>("RPG", 6);

        // v still names BattlePanel's view here, so the skill bar shows and hides with the battle
        // view, not with SkillManager's view.
        Transform bar = Go("skillBar", v).transform;
        m.skillInfo = Label("skillInfo", bar);
        m.deltalBut = Button("deltalBut", bar, "删除");
        m.skillUnits = new List<SkillUnit>();
        for (int i = 0; i < 6; i++)
        {
            // Six slots in a row at y -300: x = -250 + 100i gives -250, -150, -50, 50, 150 and
            // 250, with centres 100 apart. Layer 5 is set explicitly here, unlike the other
            // widgets.
            GameObject go = Go("skill" + i, bar, new Vector3(-250 + 100 * i, -300, 0), 5);
            SkillUnit s = go.AddComponent<SkillUnit>();
            // A solid 90 by 90 collider on each slot, leaving a 10-unit gap between neighbours.
            s.boxCollider = Box(go, new Vector3(90, 90, 20), false);
            s.bg = Sprite("bg", go.transform, "skillBg");
            // The coin count label is a child of the coin sprite, not of the slot.
            s.coinNum = Label("coinNum", Sprite("coin", go.transform, "coin").transform);
            s.icon = Sprite("icon", go.transform, "");
            s.delBut = Button("delBut", go.transform, "×");
            m.skillUnits.Add(s);
        }
    }

    static void BuildClearingPanel(Transform ui)
    {
        ClearingPanel p = Go("ClearingPanel", ui).AddComponent<ClearingPanel>();
        p.view = Go("view", p.transform, default, 0, false);
        Transform v = p.view.transform;
        p.title = Label("title", v);
        p.waveLabel = Label("wave", v);
        p.killLabel = Label("kill", v);
        p.timeLabel = Label("time", v);
        p.reviveBut = Button("reviveBut", v, "复活");
        p.homeBut = Button("homeBut", v, "返回主页");
        // addChickenWin lives inside the hidden view, so it can only be seen while the view is
        // shown.
        p.addChickenWin = Go("addChickenWin", v, default, 0, false).AddComponent<AddChickenWin>();
        Label("Label", p.addChickenWin.transform, "补满八只小鸡继续战斗？");
        p.addChickenWin.confirmBut = Button("confirmBut", p.addChickenWin.transform, "确定");
        p.addChickenWin.cancelBut = Button("cancelBut", p.addChickenWin.transform, "取消");
    }

    static void BuildCockInfoPanel(Transform ui)
    {
        CockInfoPanel p = Go("CockInfoPanel", ui).AddComponent<CockInfoPanel>();
        p.view = Go("view", p.transform, default, 0, false);
        for (int i = 0; i < 4; i++)
        {
            CockUnit u = Go("cockUnit" + i, p.view.transform).AddComponent<CockUnit>();
            u.index = i;
            u.cockIcon = Sprite("cockIcon", u.transform, "cock" + i);
            u.lv = Label("lv", u.transform);
            UIButton coinBut = Button("coinBut", u.transform, null);
            u.coinNum = Label("coinNum", coinBut.transform);
            // Handlers are bound by method name through EventDelegate, so renaming UpdateByCoin or
            // UpdateByAD on CockUnit breaks these buttons without a compile error.
            coinBut.onClick.Add(new EventDelegate(u, "UpdateByCoin"));
            Button("adBut", u.transform, "看广告升5级").onClick.Add(new EventDelegate(u, "UpdateByAD"));
            p.cockUnits.Add(u);
        }
        p.closeBut = Button("closeBut", p.view.transform, "关闭");
    }

    static void BuildExitPanel(Transform ui)
    {
        ExitPanel p = Go("ExitPanel", ui).AddComponent<ExitPanel>();
        p.view = Go("view", p.transform, default, 0, false);
        Label("Label", p.view.transform, "退出游戏？");
        p.confirmBut = Button("confirmBut", p.view.transform, "退出");
        p.cancelBut = Button("cancelBut", p.view.transform, "取消");
    }

    /// <summary>A weapon prefab: Rigidbody, trigger box and trail on the bullet layer, blank effects.</summary>
    public static T Bullet<T>(string name, int id) where T : Bullet, new()
    {
        // Every bullet original sits under prefabs on BulletLayer, so its copies ignore other
        // bullets but still meet monsters and the ground.
        GameObject go = Go(name, prefabs, default, BulletLayer);
        T b = go.AddComponent<T>();
        b.ID = id;
        b.rig = go.AddComponent<Rigidbody>();
        // A 0.3 by 0.3 trigger, so bullets pass through what they touch instead of bouncing off
        // it.
        b.boxCollider = Box(go, new Vector3(0.3f, 0.3f, 1), true);
        go.AddComponent<TrailRenderer>();
        b.hurtVfx = Blank("HurtVfx");
        b.bombVfx = Blank("BombVfx");
        b.tailVfx = Blank("TailVfx");
        // The pattern checks add the extra children that only Biao, Feilun and Baolei have; T is
        // tested at run time, so a type derived from one of them gets that type's children too.
        if (b is Biao biao)
        {
            biao.spriteA = Go("spriteA", go.transform).transform;
            biao.spriteB = Go("spriteB", go.transform).transform;
            biao.biaoT = Go("biaoT", go.transform).transform;
        }
        if (b is Feilun feilun)
        {
            feilun.oriSprite = Go("oriSprite", go.transform).transform;
            feilun.spriteA = Go("spriteA", go.transform).transform;
            feilun.spriteB = Go("spriteB", go.transform).transform;
        }
        if (b is Baolei baolei)
        {
            baolei.oriSprite = Go("oriSprite", go.transform);
            baolei.activeSprite = Go("activeSprite", go.transform, default, 0, false);
            baolei.subBomb = new List<GameObject>();
            for (int i = 0; i < 6; i++)
                baolei.subBomb.Add(Go("subBomb" + i, go.transform));
        }
        return b;
    }

    static Monster Monster(string name, float y)
    {
        GameObject go = Go(name, prefabs, new Vector3(0, y, 0), MonsterLayer);
        Monster m = go.AddComponent<Monster>();
        m.rig = go.AddComponent<Rigidbody>();
        // Kinematic while alive, so physics does not move it; Monster.Update sets this again each
        // frame, and only a kill turns it off.
        m.rig.isKinematic = true;
        // A solid 1 by 1.2 box on MonsterLayer, so monsters do not push each other but still
        // collide with the ground layer.
        Box(go, new Vector3(1, 1.2f, 1), false);
        return m;
    }

    static GameObject Go(string name, Transform parent, Vector3 local = default, int layer = 0, bool active = true)
    {
        GameObject go = new GameObject(name);
        // Layer, parent, local position and active state are set in that order; the position is
        // applied after parenting, so it is relative to the parent, or a world position when the
        // parent is null.
        go.layer = layer;
        if (parent != null)
            go.transform.parent = parent;
        go.transform.localPosition = local;
        go.SetActive(active);
        return go;
    }

    static GameObject Blank(string name)
    {
        return Go(name, prefabs);
    }

    static BoxCollider Box(GameObject go, Vector3 size, bool trigger)
    {
        BoxCollider box = go.AddComponent<BoxCollider>();
        box.size = size;
        box.isTrigger = trigger;
        return box;
    }

    static UILabel Label(string name, Transform parent, string text = "")
    {
        UILabel label = Go(name, parent).AddComponent<UILabel>();
        label.text = text;
        return label;
    }

    static UISprite Sprite(string name, Transform parent, string sprite)
    {
        UISprite s = Go(name, parent).AddComponent<UISprite>();
        // An empty sprite name is left out of Host.Show, so icons given "" do not appear there.
        s.spriteName = sprite;
        return s;
    }

    static UIButton Button(string name, Transform parent, string text)
    {
        UIButton b = Go(name, parent).AddComponent<UIButton>();
        // A null text creates no Label child; the button is still listed and can still be clicked
        // by name.
        if (text != null)
            Label("Label", b.transform, text);
        return b;
    }
}
