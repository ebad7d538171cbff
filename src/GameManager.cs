/*
 * Loads the skill, weapon and map CSV tables into dictionaries, restores and writes progress
 * through PlayerPrefs, sets up a battle, and then runs its waves. Start stores the singleton,
 * reads the tables, and reads the saved pass index, battle save and unlock lists. A battle begins
 * through SetMapDataAndEnterByNew or SetMapDataAndEnterByPre, and both end in InitGameScence.
 * While setIsOver is true and failed is false, Update polls twice a second. JudgeMonsterWave
 * starts the StarNextWave coroutine once the current wave is over. That coroutine waits for the
 * skill choice, advances curWave, sizes the wave, sets the spawn interval and saves progress.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using UnityEngine;

public class GameManager : MonoBehaviour
{
    /// <summary>
    /// Gates the polling in Update. In the shown code, InitGameScence sets it only when resuming,
    /// and JudgeMonsterWave clears it when the run ends.
    /// </summary>
    public bool setIsOver;
    public bool failed;

    /// <summary>
    /// Number of chickens a new run spawns. ResetSavedData also copies it into lastChieckenNum.
    /// </summary>
    public int totalCheckenNum = 8;
    public int coinNum = 500;
    public int energyNum;
    public bool hasInit;

    public int curWave;
    public int killMonNum;
    public int bulletNum;

    public float outputRate;
    public float checkenSpeed;
    public float checkenFre;
    public int addedNextNumWave;
    public int addedNextNum;
    public float subNextHpRate;

    public Dictionary<int, WeaponData> weaponDefData = new Dictionary<int, WeaponData>();
    public Dictionary<int, SkillData> skillDefData = new Dictionary<int, SkillData>();
    public Dictionary<int, MapData> mapDefData = new Dictionary<int, MapData>();

    /// <summary>
    /// Set in Start only if no instance exists yet, so Instance() returns null until some
    /// GameManager has started.
    /// </summary>
    static GameManager instance;

    /// <summary>
    /// Stays -1 when the "passKey" preference is absent.
    /// </summary>
    public int passMapTypeIndex = -1;
    public int preMapType;  // 关卡类型
    private int preMapId;     // 关卡 ID
    public int preCoinNum;    // 继续上次进度,当时的钱数 
    public int preWave;  //继续上次的游戏，当前的波次
    public string preWeaponDataStr;
    public string preSkillDataStr;
    private int lastChieckenNum;

    public List<int> unLockedWeaponIndex = new List<int> { 0 };
    public List<int> unLockedSkillIndex = new List<int> { 0 };



    public int mapType;      // 关卡类型
    public int mapID;     // 关卡 ID
    public int curWeaponIndex;

    public DateTime starTime;

    int starWave;

    public static GameManager Instance()
    {
        return instance;
    }

    /// <summary>
    /// Changes the total in either direction, then tells SkillManager to refresh its skill units
    /// after every call. Subtracting does not check the result against zero.
    /// </summary>
    public void UpdateCoin(int coinNum, bool isAdd = true)
    {
        if (isAdd)
            this.coinNum += coinNum;
        else
            this.coinNum -= coinNum;
        SkillManager.Instance().FlashCurSkillUnits();
    }

    public void UpdateEnergy(int num, bool isAdd = true)
    {
        if (isAdd)
            energyNum += num;
        else
            energyNum -= num;
    }

    // Use this for initialization
    void Start()
    {
        if (instance == null)
            instance = this;
        // The tables are read synchronously inside this coroutine's first step. The dictionaries
        // fill one frame later through DelayGetTableData, so they are empty during the frame Start
        // runs.
        StartCoroutine(LoadDefDataTable());
        GetPassMapIndex();
        GetSavedData();
    }

    IEnumerator LoadDefDataTable()
    {
        // This local shadows the starTime field, which this method leaves unchanged.
        DateTime starTime = DateTime.Now;
        LoadDataByLocalTable("skillDefData");
        LoadDataByLocalTable("weaponDefData");
        LoadDataByLocalTable("mapDefData");
        yield return null;
        // The time measured spans the yield, so it includes one frame of waiting.
        Debug.LogError("读表时间 " + (DateTime.Now - starTime).TotalSeconds);
    }

    void GetPassMapIndex()
    {
        passMapTypeIndex = -1;
        string key = "passKey";
        if (PlayerPrefs.HasKey(key))
            passMapTypeIndex = PlayerPrefs.GetInt(key);
    }

    /// <summary>
    /// Reads "type|id|coins|wave_weaponData_chickenCount_skillData", the string SaveWaveData
    /// writes. For example, "1|13|250|6_w_5_s" gives map type 1, id 13, 250 coins, wave 6 and 5
    /// chickens. A field that isn't a number makes int.Parse throw.
    /// </summary>
    void GetSavedData() // 从本地获取数据 //继续上一次游戏
    {
        preWeaponDataStr = "";
        preSkillDataStr = "";

        string key = "battleSave";
        if (PlayerPrefs.HasKey(key))
        {
            string saveString = PlayerPrefs.GetString(key);
            string[] temps = saveString.Split('_');

            string[] temp = temps[0].Split('|');

            preMapType = int.Parse(temp[0]);
            preMapId = int.Parse(temp[1]);
            preCoinNum = int.Parse(temp[2]);
            preWave = int.Parse(temp[3]);
            preWeaponDataStr = temps[1];
            lastChieckenNum = int.Parse(temps[2]);
            preSkillDataStr = temps[3];
        }
        // The start weapon 0 always stays unlocked.
        unLockedWeaponIndex = new List<int> { 0 };
        string WeaponKey = "unLockWeapon";
        if (PlayerPrefs.HasKey(WeaponKey))
        {
            string[] temps = PlayerPrefs.GetString(WeaponKey).Split('_');
            for (int i = 0; i < temps.Length; i++)
            {
                int index = int.Parse(temps[i]);
                if (!unLockedWeaponIndex.Contains(index))
                    unLockedWeaponIndex.Add(index);
            }
        }

        // Unlike the weapon list, this one starts empty here, so the 0 from the field initializer
        // is dropped.
        unLockedSkillIndex.Clear();
        string SkillKey = "unLockSkill";
        if (PlayerPrefs.HasKey(SkillKey))
        {
            string[] temps = PlayerPrefs.GetString(SkillKey).Split('_');
            for (int i = 0; i < temps.Length; i++)
            {
                int index = int.Parse(temps[i]);
                if (!unLockedSkillIndex.Contains(index))
                    unLockedSkillIndex.Add(index);
            }
        }
    }

    void SaveWaveData() // 保存关卡相关信息，一般用于 波次 开始时
    {
        string saveKey = "battleSave";
        // Field order must match the parsing in GetSavedData.
        string saveStr = mapType + "|" + mapID + "|" + coinNum + "|" + curWave;
        // The live chicken count is stored, so a resumed run respawns only the chickens that were
        // still alive.
        saveStr += "_" + ScenceManager.Instance().GetWeaponDataStr() + "_" + ScenceManager.Instance().curChickenList.Count + "_" + SkillManager.Instance().GetSkillDataStr();
        PlayerPrefs.SetString(saveKey, saveStr);
        SkillManager.Instance().SaveSkillNumData();
    }

    public void ResetSavedData()
    {
        preMapType = 0;

        preWave = 0;
        // Restores the full chicken count. preMapId and preCoinNum keep their old values.
        lastChieckenNum = totalCheckenNum;
        preSkillDataStr = "";
        PlayerPrefs.DeleteKey("battleSave");
    }

    /// <summary>
    /// Rewrites the whole list, joined by '_'. For example, [0,3,5] builds "_0_3_5" and stores
    /// "0_3_5". The list always holds at least index, so the Substring call always has a character
    /// to read.
    /// </summary>
    public void UpdateWeaponUnLocked(int index)
    {
        if (!unLockedWeaponIndex.Contains(index))
            unLockedWeaponIndex.Add(index);
        string key = "unLockWeapon";
        string str = "";

        foreach (int i in unLockedWeaponIndex)
            str = str + "_" + i;

        if (str.Substring(0, 1) == "_")
            str = str.Substring(1);
        PlayerPrefs.SetString(key, str);
    }

    /// <summary>
    /// Uses the same join-and-store scheme as UpdateWeaponUnLocked, under the "unLockSkill" key.
    /// </summary>
    public void UpdateSkillUnLocked(int index)
    {
        if (!unLockedSkillIndex.Contains(index))
            unLockedSkillIndex.Add(index);
        string key = "unLockSkill";
        string str = "";

        foreach (int i in unLockedSkillIndex)
            str = str + "_" + i;

        if (str.Substring(0, 1) == "_")
            str = str.Substring(1);
        PlayerPrefs.SetString(key, str);
    }

    public void SetMapDataAndEnterByNew()
    {
        // The integer Random.Range excludes its upper bound, so map type 2 gives ids 20 to 29.
        mapID = mapType * 10 + UnityEngine.Random.Range(0, 10);

        // A new run clears the saved skill data, while a resumed run reapplies preSkillDataStr
        // instead.
        SkillManager.Instance().ClearSaveData();
        SkillManager.Instance().InitSkillStore();
        MonsterCommand.Instance().InitMonsterByMap(mapID);
        ScenceManager.Instance().InitScence();
        InitGameScence(true);

    }

    public void SetMapDataAndEnterByPre()
    {
        mapID = preMapId;
        mapType = preMapType;
        SkillManager.Instance().InitSkillStore();
        SkillManager.Instance().SetCurSkillTypeList(preSkillDataStr);
        MonsterCommand.Instance().InitMonsterByMap(mapID);
        ScenceManager.Instance().InitScence();
        InitGameScence(false);

    }

    public void InitGameScence(bool isNew = true) // 初始化游戏
    {
        coinNum = 0;
        killMonNum = 0;
        bulletNum = 0;
        // The start money is 300, or 200 for map type 1 or 100 for map type 2. A resumed run
        // replaces it with preCoinNum.
        coinNum = 300;

        if (mapType == 1)
            coinNum = 200;
        if (mapType == 2)
            coinNum = 100;

        energyNum = 0;
        curWave = 0;
        starTime = DateTime.Now;

        outputRate = 0f;

        checkenSpeed = 0;
        checkenFre = 0;
        addedNextNum = 0;
        subNextHpRate = 0;
        int checkenNum = totalCheckenNum;
        if (!isNew)
        {
            coinNum = preCoinNum;
            curWave = preWave;
            checkenNum = lastChieckenNum;
            // Only the resume path turns on polling here.
            setIsOver = true;
        }
        // Saving begins only after the second wave started here. For example, resuming at wave 6
        // gives starWave 7, so wave 7 is not saved and wave 8 is. A new run saves from wave 2.
        starWave = curWave + 1;
        MonsterCommand.Instance().Clear();

        ScenceManager.Instance().Clear();
        List<int> tempList = new List<int> { 0, 1, 2, 3 };
        ScenceManager.Instance().InitCock(tempList);  //初始化鸡

        List<int> checkenTypeList = new List<int>();
        for (int i = 0; i < checkenNum; i++) // 初始化小鸡
        {
            // The integer range gives chicken types 0, 1 or 2.
            int type = UnityEngine.Random.Range(0, 3);
            checkenTypeList.Add(type);
        }
        ScenceManager.Instance().InitCheckens(checkenTypeList);

        failed = false;
        hasInit = true;
    }

    float refTime;
    void Update()
    {
        // refTime limits these checks to one run every 0.5 seconds.
        if (!failed && setIsOver && Time.time - refTime > 0.5f)
        {
            refTime = Time.time;
            JudgeMonsterWave();

            // Walks backwards so RemoveAt doesn't skip entries. Destroyed Unity objects compare
            // equal to null and are removed here.
            for (int i = ScenceManager.Instance().curChickenList.Count - 1; i >= 0; i--)
                if (ScenceManager.Instance().curChickenList[i] == null)
                    ScenceManager.Instance().curChickenList.RemoveAt(i);

            // Losing every chicken ends the run with the failure panel.
            if (ScenceManager.Instance().curChickenList.Count == 0)
            {
                failed = true;
                ClearingPanel.Instance().FlashData(false);

            }
        }
    }

    bool hasJudged;
    float preTime;
    void JudgeMonsterWave()// 判断是否进入下一波
    {
        // hasJudged stops a second StarNextWave from starting while the first is still waiting.
        // StarNextWave resets it.
        if (!hasJudged && MonsterCommand.Instance().curWaveIsOver)
        {
            if (curWave != 0)
            {
                BattlePanel.Instance().Warring("成功抵挡了第" + curWave + "波！");
            }
            // Map type 3 has no wave cap. On other maps, reaching wave 100 ends the run with the
            // success panel.
            bool isOver = failed;
            if (mapType != 3)
            {
                if (curWave == 100 && !ClearingPanel.Instance().view.activeSelf)
                {
                    isOver = true;
                }
                if (curWave >= 100)
                {
                    isOver = true;
                }
            }



            if (isOver) //如果游戏失败了则出结算框
            {
                // Clearing setIsOver stops Update from polling until another InitGameScence
                // resumes a run.
                setIsOver = false;
                MonsterCommand.Instance().Clear();
                ClearingPanel.Instance().FlashData(true);
                return;
            }


            StartCoroutine(StarNextWave());
            SpaceShip.Instance().GoAway();
            hasJudged = true;
        }
    }

    private IEnumerator StarNextWave()
    {
        preTime = Time.time;
        // Offers a skill choice on even waves, including wave 0 before the first wave. Outside map
        // type 3 it is skipped at wave 100.
        if (curWave % 2 == 0)
        {
            if (mapType == 3 || curWave != 100)
            {
                SkillManager.Instance().ShowChoicedUnits();
            }
        }

        // Waits a fixed 3 seconds, then one frame at a time for as long as the skill choice panel
        // stays open.
        yield return new WaitForSeconds(3);
        while (true)
        {
            if (SkillManager.Instance().ChoiceSkillUnitG.activeSelf)
                yield return null;
            else
                break;
        }

        UmengManager.Instance().WaveEvent(curWave);
        curWave++;
        // For example, wave 5 gives 20 + 5 * 3 = 35. The addedNextNum bonus applies only when
        // addedNextNumWave matches the new wave; otherwise it is discarded.
        maxMonsterNum = baseMonNum + curWave * monNumRate;
        if (addedNextNumWave == curWave)
        {
            maxMonsterNum += addedNextNum;
        }
        else
            addedNextNum = 0;

        if (maxMonsterNum <= 0)
        {
            addedNextNum = 1;
        }
        // Runs before the message is shown, so the message reports any boss-wave count set by
        // InitWaveData.
        InitWaveData();
        SetSpawnInterval();
        BattlePanel.Instance().Warring("第"+curWave+"波 \n"+ maxMonsterNum + "个怪物袭来！");
        MonsterCommand.Instance().curWaveIsOver = false;
        SpaceShip.Instance().ComeIn();
        hasJudged = false;
        subNextHpRate = 0f;
        if (curWave > starWave)
            SaveWaveData();
    }

    public int maxMonsterNum = 20;
    public int baseMonNum = 20;
    public int monNumRate = 3;

    public float spawnMonInterval = 3f;
    public void SetSpawnInterval()
    {
        // For example, wave 10 gives 2 seconds. From wave 20 the value is held at 1, and after
        // wave 150 it drops to 0.6.
        spawnMonInterval = 3 - curWave * 0.1f;
        if (curWave > 150)
        {
            spawnMonInterval = 0.6f;
        }
        else if(spawnMonInterval<1)
        {
            spawnMonInterval = 1;
        }
    }

    public void InitWaveData() // 初始化怪物，准备下一波
    {
        if (curWave >= 50 && curWave % 10 == 0)
        {
            // Every tenth wave from 50 replaces the normal count. Wave 60 gives 5 + 5 * 6 = 35,
            // and wave 100 gives 55 + 300 + 300 = 655.
            maxMonsterNum = 5 + 5 * (curWave / 10);

            if (curWave == 100 || curWave == 200 || curWave == 300 || curWave == 400 || curWave == 500)
            {
                maxMonsterNum += (curWave / 100) * 300 + 300;
            }
        }
        MonsterCommand.Instance().InitMonster(maxMonsterNum, curWave);
    }
    /// <summary>
    /// Any num clears the monster list, but only num &gt; 1 jumps 4 waves ahead. Outside map type 3
    /// this is capped at 99, so the next wave started is 100.
    /// </summary>
    public void JumpWave(int num)
    {
        MonsterCommand.Instance().curMonsterList.Clear();
        if (num > 1)
        {
            curWave = curWave + 4;
            if (mapType != 3 && curWave > 99)
                curWave = 99;
        }
    }

    #region 读取CSV配置文件
    /// <summary>
    /// A line containing "ID" or "typeId" becomes the key row, and every later line is turned into
    /// JSON by ReadCSVLine. Lines before the key row are ignored. Parsing into the dictionaries is
    /// deferred by one frame.
    /// </summary>
    private void LoadDataByLocalTable(string tableName)
    {
        string str = GetStreamingAssetsPath(tableName);
        List<string> dataListStr = new List<string>();
        string[] keys = null;
        if (Application.platform == RuntimePlatform.Android)
        {
            // On Android the file sits inside the APK, so WWW is used and the loop spins the main
            // thread until it finishes.
            WWW www = new WWW(str);
            do
            {
            } while (!www.isDone);
            string DataStr = www.text;
            if (www.error != null)
            {
                Debug.Log("www.error " + www.error);

            }
            else
            {
                // Splits on the '\n' character only, so a '\r' stays at each line end. It falls in
                // the last column, which ReadCSVLine never emits.
                string[] lines = DataStr.Split("\n"[0]);
                for (int i = 0; i < lines.Length; i++)
                {
                    if (lines[i].Contains("ID") || lines[i].Contains("typeId"))
                    {
                        keys = lines[i].Split(',');
                    }
                    if (keys != null)
                    {
                        string str2 = ReadCSVLine(tableName, lines[i], keys);
                        if (str2 != "")
                        {
                            dataListStr.Add(str2);
                        }
                    }
                }
            }
        }
        else
        {
            StreamReader sr = new StreamReader(str, Encoding.GetEncoding("UTF-8"));
            string line = "";
            while ((line = sr.ReadLine()) != null)
            {
                if (line.Contains("ID") || line.Contains("typeId"))
                {
                    keys = line.Split(',');
                }
                if (keys != null)
                {
                    string str2 = ReadCSVLine(tableName, line, keys);
                    if (str2 != "")
                    {
                        dataListStr.Add(str2);
                    }
                }
            }
            sr.Close();
        }
        StartCoroutine(DelayGetTableData(tableName, dataListStr));
    }

    private string GetStreamingAssetsPath(string fileName = "")
    {
        string path;
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            // Path used on iOS.
            path = Application.dataPath + "/Raw/" + fileName;
        }
        else if (Application.platform == RuntimePlatform.Android)
        {
            path = "jar:file://" + Application.dataPath + "!/assets/" + fileName;
        }
        else
        {
            path = Application.dataPath + "/StreamingAssets/" + fileName;
        }
        path += ".csv";
        return path;
    }

    /// <summary>
    /// Builds a flat JSON object from all columns but the last. For example, keys "ID,name,x" and
    /// the line "3,Axe,y" give {"ID":"3","name":"Axe"}. A row returns "" if its first cell is
    /// empty, contains "//", or equals "ID" or "int". Only a column whose key is literally "int" is
    /// written unquoted. A row shorter than the key row logs an error for each missing column.
    /// </summary>
    static string ReadCSVLine(string tableName, string line, string[] keys_)
    {
        string json = "";
        int num = keys_.Length;
        string[] values = line.Split(new char[]
        {
            ','
        });
        if (values[0].IndexOf("//") == -1 && values[0] != "" && values[0] != "ID" && values[0] != "int")
        {
            json += "{";
            for (int j = 0; j < num - 1; j++)
            {
                try
                {
                    string temp = values[j];
                    if (temp == null) temp = "";
                    if (keys_[j] == "int")
                        json = json + "\"" + keys_[j] + "\":" + temp;
                    else
                        json = json + "\"" + keys_[j] + "\":\"" + temp + "\"";

                    if (j != num - 2)
                    {
                        json += ",";
                    }
                }
                catch
                {
                    Debug.LogError(tableName + "   waring table dta .the line : " + line);
                }
            }
            json += "}";
        }
        return json;
    }

    /// <summary>
    /// Matches one or more digits with no sign, so an empty string returns false.
    /// </summary>
    private static bool IsInt(string value) //判断字符串是否是int
    {
        //用正则进行匹配
        return Regex.IsMatch(value, @"^\d+$");
    }

    private IEnumerator DelayGetTableData(string tableName, List<string> dataListStr)
    {
        yield return null;
        ReadDefCSV(tableName, dataListStr);
    }

    /// <summary>
    /// Chooses the target dictionary by tableName. When IDs repeat, the first entry is kept. A row
    /// that fails to deserialize is logged and skipped.
    /// </summary>
    public virtual void ReadDefCSV(string tableName = "", List<string> dataStrList = null)
    {

        foreach (string dataStr in dataStrList)
        {
            try
            {
                if (tableName == "weaponDefData")
                {
                    WeaponData data = JsonUtility.FromJson<WeaponData>(dataStr);
                    if (!weaponDefData.ContainsKey(data.ID))
                        weaponDefData.Add(data.ID, data);
                }
                if (tableName == "skillDefData")
                {
                    SkillData data = JsonUtility.FromJson<SkillData>(dataStr);
                    if (!skillDefData.ContainsKey(data.ID))
                        skillDefData.Add(data.ID, data);
                }
                if (tableName == "mapDefData")
                {
                    MapData data = JsonUtility.FromJson<MapData>(dataStr);
                    if (!mapDefData.ContainsKey(data.ID))
                        mapDefData.Add(data.ID, data);
                }
            }
            catch
            {
                Debug.LogError(tableName + " dataStr is Wrrong " + dataStr);
            }
        }
    }



    #endregion
}
