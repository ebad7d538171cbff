using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test launches the game as the host does, on its own PlayerPrefs file, and drives it with
/// the host's commands.
/// </summary>
public abstract class GameTest : IDisposable
{
    protected readonly List<string> log = new List<string>();
    readonly string prefs = Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid() + ".json");

    protected GameTest()
    {
        UnityEngine.Random.InitState(7);
        PlayerPrefs.path = prefs;
        Application.logMessageReceived += log.Add;
        Launch();
    }

    public void Dispose()
    {
        Application.logMessageReceived -= log.Add;
        Application.platform = RuntimePlatform.LinuxPlayer;
        Application.dataPath = AppContext.BaseDirectory.TrimEnd('/');
        File.Delete(prefs);
    }

    protected static GameManager Game { get { return GameManager.Instance(); } }
    protected static SkillManager Skills { get { return SkillManager.Instance(); } }
    protected static List<Cock> Cocks { get { return ScenceManager.Instance().curCockList; } }

    protected static void Launch(bool entry = false)
    {
        Host.Start(entry);
    }

    protected static string Do(params string[] commands)
    {
        string output = "";
        foreach (string c in commands)
            output += Host.Execute(c);
        Assert.DoesNotContain("no active button", output);
        Assert.DoesNotContain("error:", output);
        return output;
    }

    protected static string Show()
    {
        return Host.Execute("show");
    }

    /// <summary>The text of the label whose path ends with the given name, as show prints it.</summary>
    protected static string Label(string path)
    {
        string line = Show().Split('\n').FirstOrDefault(l => l.Contains(path + ": "));
        return line == null ? null : line.Substring(line.IndexOf(path + ": ") + path.Length + 2);
    }

    /// <summary>New game on a level, weapon panel open.</summary>
    protected static void Field(string level = "normalBut")
    {
        Do("click newGameBut", "click " + level);
    }

    /// <summary>
    /// Clicks the weapon panel's Confirm, which starts the battle up to day 355 of the year and
    /// shows the over tip past it. True when the battle started.
    /// </summary>
    protected bool Confirm()
    {
        Do("click confirmBut");
        bool over = DateTime.Now.DayOfYear > 355;
        Assert.Equal(over, Show().Contains("OverTip/Label: 试玩已结束"));
        Assert.Equal(!over, Game.setIsOver);
        Assert.Equal(!over, log.Contains("log: umeng StarLevel level1"));
        return !over;
    }

    /// <summary>A saved run at wave 2 (the first wave that shows Continue and opens the shop), 500 coins, eight chicks.</summary>
    protected static string SaveOf(int mapType, int mapID, int weaponId)
    {
        return mapType + "|" + mapID + "|500|2_" + JsonUtility.ToJson(Game.weaponDefData[weaponId]) + "_8_";
    }

    /// <summary>A saved run continued with goOnBut: the skill shop before wave 3 is open.</summary>
    protected static void Continue(int weaponId = 0)
    {
        PlayerPrefs.SetString("battleSave", SaveOf(0, 3, weaponId));
        Launch();
        Do("click goOnBut", "wait 1");
    }

    /// <summary>A saved run continued, the skill shop closed, wave 3 under way.</summary>
    protected static void Battle(int weaponId = 0)
    {
        Continue(weaponId);
        Do("click closeChoiceGBut", "wait 3");
    }

    /// <summary>Puts skills on the bar, as a continued run does.</summary>
    protected static void Bar(params SkillType[] types)
    {
        Skills.SetCurSkillTypeList(string.Join("|", types.Select(t => (int)t)));
    }

    /// <summary>Drags bar slot i up onto the field.</summary>
    protected static void UseSlot(int i)
    {
        Do("drag " + (390 + 100 * i) + " 60 " + (390 + 100 * i) + " 400", "wait 0.5");
    }

    protected static Monster SpawnMonster(int prefab, float x, float y, float hp)
    {
        Monster m = UnityEngine.Object.Instantiate(SettingPanel.Instance().monterPrefabs[prefab], new Vector3(x, y, 0), Quaternion.identity);
        m.HP = hp;
        MonsterCommand.Instance().curMonsterList.Add(m);
        return m;
    }

    /// <summary>Fires a bullet of the prefab with the weapon's table data on the lob a cock uses.</summary>
    protected static T Fire<T>(T prefab, int weaponId, Vector3 from, Vector3 target, Action<WeaponData> change = null, float speed = 8) where T : Bullet
    {
        T b = UnityEngine.Object.Instantiate(prefab, from, Quaternion.identity);
        b.data = new WeaponData(Game.weaponDefData[weaponId]);
        if (change != null)
            change(b.data);
        b.Init();
        b.gameObject.SetActive(true);
        Vector3 v = target - from;
        float flyTime = v.magnitude / speed;
        b.SetOwnerAndFlyTime(Cocks[0], flyTime);
        b.rig.velocity = v.normalized * speed + Vector3.up * (4.9f * flyTime);
        return b;
    }
}
