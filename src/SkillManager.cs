/*
 * Runs the in-battle skill system: a three-card offer panel where skills are bought with coins, a
 * six-slot bar that stores one-shot skills, and the effects each skill has on the game.
 * ShowChoicedUnits opens an offer built by GetChoicedTypeList, and a card click goes through
 * OnChoicedUnit and ChoicedUnitAndGetIt, which take the coins and either put the skill in the bar
 * (types in useByBottomSkills) or apply it at once through OnActiveSkill. Bar skills are dragged
 * out in OnGUI and, when dropped high enough, applied through OnUseSkill. skillTypeList holds the
 * bar contents in slot order, and every change redraws all six slots from it. unLockStep counts
 * purchases in one opening and closes the panel at three. Unlock state comes from GameManager
 * data, purchase counts persist in PlayerPrefs, and the bar round-trips through a '|'-separated
 * string.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 技能管理类,负责显示，技能升级等
/// </summary>
public class SkillManager : MonoBehaviour
{      
    /// <summary>
    /// Root of the offer panel; FlashCurSkillUnits only redraws the cards while this is active.
    /// </summary>
    public GameObject view;
    public UIButton closeChoiceGBut;
    public GameObject ChoiceSkillUnitG;
    /// <summary>
    /// Shows the whole seconds left until refTime; Update writes it only while ChoiceSkillUnitG is
    /// active.
    /// </summary>
    public UILabel countDown;   //倒计时
    /// <summary>
    /// Bar contents in slot order: entry i is what skillUnits[i] shows, and OnDelSkill and
    /// OnUseSkill rely on that match when they remove by slot index.
    /// </summary>
    List<SkillType> skillTypeList = new List<SkillType>();
    /// <summary>
    /// The three offer cards; Start wires them by index 0 to 2, and the offer code indexes
    /// choicedTypeList in step with them.
    /// </summary>
    public List<ChoiceSkillUnit> choicedUnits;
    /// <summary>
    /// The bar slots; the loops assume at least six entries.
    /// </summary>
    public List<SkillUnit> skillUnits;
    public UISprite skillIocn;
    public UILabel skillInfo;
    /// <summary>
    /// Delete toggle, shown once a bar skill's info has been displayed; each click flips the delete
    /// buttons on occupied slots.
    /// </summary>
    public UIButton deltalBut;
    /// <summary>
    /// Bullet prefabs cloned by DoShot; feilun is also the fallback for any type other than rpg and
    /// biao.
    /// </summary>
    public Bullet feilun;
    public Bullet biao;
    public Bullet rpg;
    /// <summary>
    /// Shared tip label for every refusal message, animated by ShowLackCoinTip.
    /// </summary>
    public UILabel lackCoin;
    public UIButton unLockNextSkillBut;
    public UIButton flashSkillBut;
    /// <summary>
    /// Shows the coin amount BattlePanel reports for the reward ad, refreshed each time the panel
    /// opens.
    /// </summary>
    public UILabel addCoinNum;

    /// <summary>
    /// Set by the first Awake only, so a later instance never replaces it.
    /// </summary>
    static SkillManager instance;
    /// <summary>
    /// 属于一次性使用的技能
    /// </summary>
    List<SkillType> useByBottomSkills =new List<SkillType>() {SkillType.addAllChecken,SkillType.rpg,SkillType.feilun,SkillType.biao,SkillType.skipCurWave,SkillType.skipFiveWave,
                                                                SkillType.addCheckenSpeed,SkillType.addCheckenMoveFre,SkillType.invincibleTime,
                                                                SkillType.addNextWaveMonNum,SkillType.subNextWaveMonNum,
                                                                SkillType.subNextWaveMon30preHP,SkillType.subNextWaveMon50preHP,SkillType.subNextWaveMon75preHP};
    /// <summary>
    /// Purchase count per skill type, loaded by GetSavedSkillNumData and written by
    /// SaveSkillNumData; InitSkillStore adds a zero entry for every type so OnChoicedUnit can
    /// increment without adding the key.
    /// </summary>
    public Dictionary<SkillType, int> skillUsedNum = new Dictionary<SkillType, int>();

    /// <summary>
    /// Unlocked types that suit the current weapon; GetChoicedTypeList draws offers only from
    /// these.
    /// </summary>
    List<SkillType> canUsedSkillList = new List<SkillType>();
    public List<SkillType> lockedSkillList = new List<SkillType>();  //未解锁的技能
    /// <summary>
    /// Current state of the delete buttons, flipped on each OnClickDel.
    /// </summary>
    bool showDel = false;
    /// <summary>
    /// True after a purchase at wave 10 or later; while set, card clicks only show a tip until
    /// FlashADState clears it.
    /// </summary>
    bool inADUnlock = false;
    /// <summary>
    /// Purchases made in the current opening: -1 while closed, 0 on open, +1 per purchase, and the
    /// panel closes when it reaches 3.
    /// </summary>
    int unLockStep = -1;
    /// <summary>
    /// Base reroll price; the actual price is flashCoin * 2^flashNum.
    /// </summary>
    int flashCoin = 50;
    int flashNum=1;
    /// <summary>
    /// Inspector toggle; Update resets it and opens the offer panel once.
    /// </summary>
    public bool test;
    public static SkillManager Instance()
    {
        return instance;
    }
    private void Awake()
    {
        // Only the first instance registers, but every instance still hides the delete button and
        // clears its slots.
        if (instance == null)
        {
            instance = this;
        }
        deltalBut.gameObject.SetActive(false);
        // Starts all six slots empty.
        for (int i = 0; i < 6; i++)
        {
            skillUnits[i].FlashData(SkillType.none);
        }
    }
    // Use this for initialization
    void Start()
    {
        // NGUI click wiring; each card passes itself so OnChoicedUnit knows which offer was
        // picked.
        EventDelegate.Add(closeChoiceGBut.onClick, () =>
        {
            OnCloseChoiceG();
        });
        EventDelegate.Add(choicedUnits[0].GetComponent<UIButton>().onClick, () =>
       {
           OnChoicedUnit(choicedUnits[0]);
       });
        EventDelegate.Add(choicedUnits[1].GetComponent<UIButton>().onClick, () =>
        {
            OnChoicedUnit(choicedUnits[1]);
        });
        EventDelegate.Add(choicedUnits[2].GetComponent<UIButton>().onClick, () =>
        {
            OnChoicedUnit(choicedUnits[2]);
        });
        EventDelegate.Add(deltalBut.onClick, () =>
        {
            OnClickDel();
        });
        skillInfo.gameObject.SetActive(false);
        ChoiceSkillUnitG.gameObject.SetActive(false);
        EventDelegate.Add(unLockNextSkillBut.onClick, () => { OnUnLockNextSkill(); });
        EventDelegate.Add(flashSkillBut.onClick, () => { OnFlashSkillBut(); });
    }
    /// <summary>
    /// 从本地获取已解锁的技能数据
    /// </summary>
    public void InitSkillStore()
    {
        // Rebuilds both lists and the bar from scratch, so calling this twice gives the same
        // result.
        canUsedSkillList.Clear();
        lockedSkillList.Clear();
        // Must run before the loop below, which only adds missing keys to what was loaded here.
        GetSavedSkillNumData();
        skillTypeList.Clear();
        foreach (SkillUnit unit in skillUnits)
        {
            unit.FlashData(SkillType.none);
        }
        // Each enum value is used as an index into skillDefData, so that table needs an entry for
        // every value.
        SkillType[] types = System.Enum.GetValues(typeof(SkillType)) as SkillType[];
        for (int i = 0; i < types.Length; i++)
        {
            int ind = (int)types[i];
            if (types[i] != SkillType.none)
            {
                // A type is usable when its definition marks it unlocked (unLock == 1) or its
                // index was unlocked later and listed in unLockedSkillIndex; otherwise it goes to
                // lockedSkillList.
                if (GameManager.Instance().skillDefData[ind].unLock == 1
                    || GameManager.Instance().unLockedSkillIndex.Contains(ind))
                {
                    canUsedSkillList.Add(types[i]);
                }
                else
                {
                    lockedSkillList.Add(types[i]);
                }
                if (!skillUsedNum.ContainsKey(types[i]))
                {
                    skillUsedNum.Add(types[i], 0);
                }
            }
        }
        // addPingpangNum is offered only with weapon 3, and addHurtRange only with weapon 2 or 3;
        // the removal does not move them to lockedSkillList.
        if (GameManager.Instance().curWeaponIndex != 3)
        {
            canUsedSkillList.Remove(SkillType.addPingpangNum);
        }
        if (GameManager.Instance().curWeaponIndex != 2 && GameManager.Instance().curWeaponIndex != 3)
        {
            canUsedSkillList.Remove(SkillType.addHurtRange);
        }
    }
    /// <summary>
    /// 获取已经存档的技能使用数据
    /// </summary>
    void GetSavedSkillNumData()
    {
        // Starts from empty, so counts that are no longer in the saved string are dropped.
        skillUsedNum.Clear();
        string key = "skillUsedNum";
        if (PlayerPrefs.HasKey(key))
        {
            // Saved form is "index_count" pairs joined by commas, for example "3_2,7_0" loads
            // count 2 for type 3 and 0 for type 7.
            string[] keyDatas = PlayerPrefs.GetString(key).Split(',');
            for (int i = 0; i < keyDatas.Length; i++)
            {
                // A pair that is not numeric or lacks the '_' part throws and is skipped by the
                // empty catch, so one bad pair does not stop the rest.
                try
                {
                    string[] pairs = keyDatas[i].Split('_');
                    int ind = int.Parse(pairs[0]);
                    int num = int.Parse(pairs[1]);
                    SkillType type = (SkillType)ind;
                    // On a duplicate index the first pair wins.
                    if (!skillUsedNum.ContainsKey(type))
                    {
                        skillUsedNum.Add(type, num);
                    }

                }
                catch
                {
                    ;
                }
            }
        }

    }
    /// <summary>
    /// 保存使用1key数据到本地
    /// </summary>
    public void SaveSkillNumData()
    {
        // Writes the format GetSavedSkillNumData reads; an empty dictionary saves an empty string.
        string key = "skillUsedNum";
        string data = "";
        foreach (KeyValuePair<SkillType, int> sn in skillUsedNum)
        {
            int ind = (int)sn.Key;
            int num = sn.Value;
            // Each pair gets a leading comma, and the first one is stripped below: entries (3,2)
            // and (7,0) give ",3_2,7_0" and then "3_2,7_0".
            data += "," + ind + "_" + num;
        }
        if (data.Length > 0 && data.Substring(0, 1) == ",")
        {
            data = data.Substring(1);
        }
        PlayerPrefs.SetString(key, data);
    }
    /// <summary>
    /// Hides the offer group, empties the counts in memory and removes the stored key.
    /// </summary>
    public void ClearSaveData()
    {
        ChoiceSkillUnitG.gameObject.SetActive(false);
        skillUsedNum.Clear();
        PlayerPrefs.DeleteKey("skillUsedNum");
    }
    /// <summary>
    /// 传入当前技能类型的列表
    /// </summary>
    /// <param name="dataStr"></param>
    public void SetCurSkillTypeList(string dataStr)
    {
        // Reverse of GetSkillDataStr: "5|12" fills the bar with types 5 and 12 in that order.
        skillTypeList.Clear();
        string[] strs = dataStr.Split('|');
        for (int i = 0; i < strs.Length; i++)
        {
            // An empty or non-numeric part fails int.Parse and is skipped, so an empty string
            // leaves the bar empty.
            try
            {
                int ind = int.Parse(strs[i]);
                skillTypeList.Add((SkillType)ind);
            }
            catch
            {
                ;
            }
        }
        // Entries past the sixth stay in skillTypeList but have no slot to show them.
        for (int i = 0; i < 6; i++)
        {
            if (i < skillTypeList.Count)
            {
                skillUnits[i].FlashData(skillTypeList[i]);
            }
            else
            {
                skillUnits[i].FlashData(SkillType.none);
            }
        }
    }
    /// <summary>
    /// 获取技能数据 给界面保存
    /// </summary>
    /// <returns></returns>
    public string GetSkillDataStr()
    {
        // Types [5, 12] give "|5|12", which is trimmed to "5|12"; an empty bar returns "".
        string dataStr = "";
        if (skillTypeList.Count > 0)
        {
            foreach (SkillType type in skillTypeList)
            {
                dataStr += "|" + (int)type;
            }
            if (dataStr.Substring(0, 1) == "|")
            {
                dataStr = dataStr.Substring(1);
            }
        }
        return dataStr;
    }
    void OnClickDel()
    {
        // Only occupied slots are switched; empty slots keep whatever state their delete button
        // had.
        showDel = !showDel;
        foreach (SkillUnit u in skillUnits)
        {
            if (u.type != SkillType.none)
            {
                u.delBut.gameObject.SetActive(showDel);
            }
        }
    }
    void OnUnLockNextSkill()
    {
        // Requests reward ad 2 and logs the event; this method does not clear inADUnlock.
        ADManager.Instance().ShowRewardAd(2);
        UmengManager.Instance().AddSkillADEvent();
        // After three purchases the unlock button is hidden right after this click.
        if (unLockStep > 2)
        {
            unLockNextSkillBut.gameObject.SetActive(false);
        }
    }
    /// <summary>
    /// Reroll: flashNum 0 prices the first reroll at flashCoin, then each paid reroll doubles it.
    /// With flashCoin 50 the price runs 50, 100, 200.
    /// </summary>
    void OnFlashSkillBut()
    {
        int costCoin = flashCoin * (int)Mathf.Pow(2, flashNum);
        // Strictly greater, so having exactly the price is not enough; a card purchase accepts an
        // equal amount.
        if (GameManager.Instance().coinNum > costCoin)
        {
            GameManager.Instance().coinNum -= costCoin;
            FlashSkillUnits();
            flashNum++;
        }
        else
        {
            lackCoin.text = "已有金币不足！";
            // Stops any running tip animation before starting a new one, so two animations never
            // fight over the label.
            if (ShowLackTipE != null)
            {
                StopCoroutine(ShowLackTipE);
            }
            ShowLackTipE = ShowLackCoinTip();
            StartCoroutine(ShowLackTipE);
        }
        // Shows the next price; after a paid reroll flashNum has already gone up, so this is the
        // doubled amount.
        flashSkillBut.transform.Find("coinNum").GetComponent<UILabel>().text = (flashCoin * (int)Mathf.Pow(2, flashNum)).ToString();
    }
    public void FlashADState()
    {
        // Clears the ad lock so card clicks become purchases again.
        inADUnlock = false;
        unLockNextSkillBut.gameObject.SetActive(false);
    }
    /// <summary>
    /// Draws a new offer and redraws all three cards with it.
    /// </summary>
    public void FlashSkillUnits()
    {
        GetChoicedTypeList();
        for (int i = 0; i < 3; i++)
        {
            // unLockStep is passed with each type so each card is drawn for the current purchase
            // step.
            choicedUnits[i].FlashData(choicedTypeList[i], unLockStep);
        }
    }
    /// <summary>
    /// Redraws the current offer without drawing a new one, and does nothing while the panel is
    /// hidden.
    /// </summary>
    public void FlashCurSkillUnits()
    {
        if (view.activeSelf)
        {
            for (int i = 0; i < 3; i++)
            {
                choicedUnits[i].FlashData(choicedTypeList[i], unLockStep);
            }
        }
    }
    /// <summary>
    /// Inspector context menu entry, also reached from the test flag in Update.
    /// </summary>
    [ContextMenu("ShowChoicedUnits")]
    void Test()
    {
        ShowChoicedUnits();
    }
    /// <summary>
    /// Opens a new offer: resets the step, the ad lock, the reroll count and price, starts the
    /// countdown, and reveals the cards after a short delay.
    /// </summary>
    public void ShowChoicedUnits()
    {
        view.gameObject.SetActive(true);
        inADUnlock = false;
        unLockStep = 0;
        // The extra half second makes the first whole number shown 30 rather than 29.
        refTime = Time.time + 30.5f;
        flashSkillBut.gameObject.SetActive(true);
        unLockNextSkillBut.gameObject.SetActive(false);
        ChoiceSkillUnitG.gameObject.SetActive(true);
        flashNum = 0;
        flashCoin = 50;
        // Rerolls start at 10 coins before wave 10 and at 50 from then on.
        if (GameManager.Instance().curWave < 10)
        {
            flashCoin = 10;
        }
        flashSkillBut.transform.Find("coinNum").GetComponent<UILabel>().text = flashCoin.ToString();
        addCoinNum.text = "+" + BattlePanel.Instance().GetCoinNumByAD().ToString();
        GetChoicedTypeList();
        StartCoroutine(ShowChoiceUnits());
    }
    /// <summary>
    /// The three offered types, filled by GetChoicedTypeList; the card code indexes it 0 to 2.
    /// </summary>
    List<SkillType> choicedTypeList = new List<SkillType>();
    void GetChoicedTypeList()
    {
        choicedTypeList.Clear();
        // Candidates are the usable types whose lowWave..highWave range includes the current wave,
        // both ends inclusive.
        List<SkillType> tempList = new List<SkillType>();
        for (int i = 0; i < canUsedSkillList.Count; i++)
        {
            SkillData data = GameManager.Instance().skillDefData[(int)canUsedSkillList[i]];
            if (data.lowWave <= GameManager.Instance().curWave &&
                data.highWave >= GameManager.Instance().curWave)
            {
                tempList.Add(canUsedSkillList[i]);
            }
        }
        int ind = 0;
        // Picks a random candidate and keeps it with a chance of toRate percent, repeating until
        // three are kept. Rate 30 keeps a pick when ran is 0 to 29, rate 100 or more always keeps
        // it, and nothing prevents the same type from being kept twice.
        while (ind < 3)
        {
            SkillType type = tempList[Random.Range(0, tempList.Count)];
            SkillData data = GameManager.Instance().skillDefData[(int)type];
            int ran = Random.Range(0, 100);
            // rate0 is used for mapType 0 and for any map type other than 1, 2 or 3.
            int toRate = data.rate0;
            if (GameManager.Instance().mapType == 1)
                toRate = data.rate1;
            if (GameManager.Instance().mapType == 2)
                toRate = data.rate2;
            if (GameManager.Instance().mapType == 3)
                toRate = data.rate3;
            // addShotNum gets double weight when the first cock's arrow has ID 0, so rate 20
            // becomes 40.
            if (type == SkillType.addShotNum)
            {
                if (ScenceManager.Instance().curCockList[0].arrowRef.ID == 0)
                {
                    toRate *= 2;
                }
            }
            if (ran < toRate)
            {
                choicedTypeList.Add(type);
                ind++;
            }

        }
    }
    /// <summary>
    /// Hides the cards and the reroll button, waits 0.5 scaled seconds, then shows the cards filled
    /// with the current offer; ShowChoicedUnits has already turned the reroll button on, so it
    /// appears only after the delay.
    /// </summary>
    IEnumerator ShowChoiceUnits()
    {
        for (int i = 0; i < 3; i++)
        {
            choicedUnits[i].gameObject.SetActive(false);
        }
        flashSkillBut.gameObject.SetActive(false);
        yield return new WaitForSeconds(0.5f);
        for (int i = 0; i < 3; i++)
        {
            choicedUnits[i].gameObject.SetActive(true);
            choicedUnits[i].FlashData(choicedTypeList[i], unLockStep);
        }
        flashSkillBut.gameObject.SetActive(true);
    }
    /// <summary>
    /// Deadline of the offer countdown in Time.time seconds.
    /// </summary>
    float refTime;
    ChoiceSkillUnit curChoicedUnit;
    /// <summary>
    /// Handle of the running tip animation, kept so a new tip can stop the old one first.
    /// </summary>
    IEnumerator ShowLackTipE;
    void Update()
    {
        if (test)
        {
            test = false;
            Test();
        }
        if (ChoiceSkillUnitG.activeSelf)
        {
            // Counts down while the deadline is ahead and clears the label once it has passed. For
            // example, 12.7 seconds left shows "12".
            if (Time.time - refTime <= 0)
            {
                int remainTime = (int)(refTime - Time.time);
                countDown.text = remainTime.ToString();
            }
            else
            {
                countDown.text = "";
            }
        }
    }
    /// <summary>
    /// 技能栏删除某个技能
    /// </summary>
    /// <param name="unit"></param>
    public void OnDelSkill(SkillUnit unit)
    {
        // The bar is found by matching the slot reference. Removing that entry shifts later skills
        // left, and the loop then redraws all six slots, so slot i again shows skillTypeList[i].
        if (unit != null)
        {
            int ind = 0;
            for (int i = 0; i < skillUnits.Count; i++)
            {
                if (skillUnits[i] == unit)
                {
                    ind = i;
                    break;
                }
            }
            skillTypeList.RemoveAt(ind);
            for (int i = 0; i < 6; i++)
            {
                if (i < skillTypeList.Count)
                {
                    skillUnits[i].FlashData(skillTypeList[i]);
                }
                else
                {
                    skillUnits[i].FlashData(SkillType.none);
                }
            }
        }
    }
    /// <summary>
    /// 关闭技能选择界面
    /// </summary>
    void OnCloseChoiceG()
    {
        // Returns to the closed state (step -1) and resets the reroll count.
        unLockStep = -1;
        flashNum = 0;
        ChoiceSkillUnitG.gameObject.SetActive(false);
        view.gameObject.SetActive(false);
    }
    /// <summary>
    /// 选择技能单位并尝试购买
    /// </summary>
    /// <param name="unit"></param>
    public void OnChoicedUnit(ChoiceSkillUnit unit)
    {
        // While the ad lock is set, a click only shows the tip and buys nothing.
        if (inADUnlock && unit != null)
        {
            lackCoin.text = "点击激励广告解锁！";
            if (ShowLackTipE != null)
            {
                StopCoroutine(ShowLackTipE);
            }
            ShowLackTipE = ShowLackCoinTip();
            StartCoroutine(ShowLackTipE);
            return;
        }
        // A skill is accepted if the bar has a free slot or if it takes effect at once; a bar-type
        // skill with all six slots full is refused.
        if (skillTypeList.Count < 6 || !useByBottomSkills.Contains(unit.type))
        {

            curChoicedUnit = unit;
            // ChoicedUnitAndGetIt spends the coins, places or applies the skill and can close the
            // panel when the third purchase is made, before the steps below run.
            if (ChoicedUnitAndGetIt())
            {
                if (unit != null)
                {
                    // Needs the key to exist; InitSkillStore adds every non-none type.
                    skillUsedNum[unit.type]++;
                }
                for (int i = 0; i < 3; i++)
                {
                    choicedUnits[i].FlashData(choicedTypeList[i], unLockStep);
                }
                // The bought card is hidden, so the others stay available for further purchases.
                if (unit)
                {
                    unit.gameObject.SetActive(false);
                }
                // From wave 10 on, each purchase locks the panel until the ad path calls
                // FlashADState. The label changes for step 1 and for step 2 or more.
                if (GameManager.Instance().curWave >= 10)
                {
                    unLockNextSkillBut.gameObject.SetActive(true);
                    if (unLockStep == 1)
                    {
                        unLockNextSkillBut.transform.Find("label").GetComponent<UILabel>().text = "解锁下一个技能半价购买";
                    }
                    if (unLockStep >= 2)
                    {
                        unLockNextSkillBut.transform.Find("label").GetComponent<UILabel>().text = "解锁下一个技能免费购买";
                    }
                    inADUnlock = true;
                }
            }
            else
            {
                lackCoin.text = "已有金币不足！";
                if (ShowLackTipE != null)
                {
                    StopCoroutine(ShowLackTipE);
                }
                ShowLackTipE = ShowLackCoinTip();
                StartCoroutine(ShowLackTipE);
            }
        }
        else
        {
            lackCoin.text = "已有技能槽已满！";
            if (ShowLackTipE != null)
            {
                StopCoroutine(ShowLackTipE);
            }
            ShowLackTipE = ShowLackCoinTip();
            StartCoroutine(ShowLackTipE);
        }
    }
    /// <summary>
    /// Tip animation: for the first 0.5 s the scale pulses as 1 + 0.3·sin(30t), ranging from 0.7 to
    /// 1.3. Alpha is 2 minus the elapsed time, so it stays above 1 for the first second and reaches
    /// 0 at 2 s, when the label is hidden.
    /// </summary>
    IEnumerator ShowLackCoinTip()
    {
        lackCoin.gameObject.SetActive(true);
        // Local start time, separate from the refTime countdown field.
        float refTime = Time.time;
        while (true)
        {
            if (Time.time - refTime < 0.5f)
            {
                lackCoin.transform.localScale = Vector3.one * (1 + Mathf.Sin(Time.time * 30) * 0.3f);
            }
            else
            {
                lackCoin.transform.localScale = Vector3.one;
            }
            lackCoin.alpha = 2 - (Time.time - refTime);
            if (Time.time - refTime > 2)
            {
                break;
            }
            yield return null;
        }
        lackCoin.transform.localScale = Vector3.one;
        lackCoin.gameObject.SetActive(false);
    }
    /// <summary>
    /// 检查选择的技能单位是否可以自动并获得
    /// </summary>
    /// <returns></returns>
    public bool ChoicedUnitAndGetIt()
    {
        // Takes the coins when the card's cost is no more than the balance, equal included, and
        // advances unLockStep. It then either stores the skill in the next free bar slot (one-shot
        // types) or applies it at once.
        bool res = false;
        if (curChoicedUnit != null)
        {
            if (curChoicedUnit.cost <= GameManager.Instance().coinNum)
            {
                GameManager.Instance().coinNum -= curChoicedUnit.cost;
                res = true;
                unLockStep++;
            }
            if (res)
            {
                if (useByBottomSkills.Contains(curChoicedUnit.type))
                {
                    // Coins are already taken when this check runs; OnChoicedUnit only lets a bar
                    // type reach here when there is room.
                    if (skillTypeList.Count < 6)
                    {
                        skillTypeList.Add(curChoicedUnit.type);
                        // The new type lands in the slot at the end of the list, keeping slot i in
                        // step with skillTypeList[i].
                        skillUnits[skillTypeList.Count - 1].FlashData(curChoicedUnit.type);
                    }
                }
                else
                {
                    OnActiveSkill(curChoicedUnit.type);
                }
            }

        }
        // The third purchase of an opening closes the panel.
        if (unLockStep == 3)
        {
            OnCloseChoiceG();
        }
        return res;
    }
    /// <summary>
    /// Frame of the last input check, used so input runs once per frame even though OnGUI is called
    /// several times per frame.
    /// </summary>
    int preFrameCount;
    /// <summary>
    /// Slot being dragged. It is cleared once the skill is used and stays set when the drop is
    /// cancelled.
    /// </summary>
    SkillUnit clickedSkillUnit;
    /// <summary>
    /// Dragged clone of skillIocn; present only while a drag is in progress.
    /// </summary>
    UISprite curSkillIcon;
    IEnumerator OverUseSkillE;
    private void OnGUI()
    {
        // Input is ignored while time is stopped. The drag itself sets timeScale to 0.1, which
        // still passes this check.
        if (Time.timeScale > 0)
        {
            if (Time.frameCount != preFrameCount)
            {
                preFrameCount = Time.frameCount;
                if (Input.GetMouseButtonDown(0))
                {
                    RaycastHit hit;
                    // A press that hits a bar slot holding a skill shows its description, spawns a
                    // drag icon named after the skill type, slows time to a tenth and hides the
                    // slot.
                    if (Physics.Raycast(UICamera.currentCamera.ScreenPointToRay(Input.mousePosition), out hit))
                    {
                        for (int i = 0; i < 6; i++)
                        {
                            if (hit.collider.transform == skillUnits[i].transform)
                            {
                                if (skillUnits[i].type == SkillType.none)
                                {
                                    break;
                                }
                                ShowSkillInfo(skillUnits[i].type);
                                clickedSkillUnit = skillUnits[i];
                                curSkillIcon = Instantiate(skillIocn);
                                curSkillIcon.gameObject.SetActive(true);
                                curSkillIcon.spriteName = clickedSkillUnit.type.ToString();
                                Time.timeScale = 0.1f;
                                HideOrShowClickedUnit(false);
                                break;
                            }
                        }
                    }
                }
                else if (Input.GetMouseButton(0))
                {
                    if (curSkillIcon)
                    {
                        // Moves the icon to the cursor relative to the screen centre: on a
                        // 1920x1080 screen the cursor at (960, 540) gives (0, 0).
                        curSkillIcon.transform.localPosition = Input.mousePosition - new Vector3(Screen.width, Screen.height, 0) * 0.5f;
                    }
                }
                if (Input.GetMouseButtonUp(0))
                {
                    if (curSkillIcon)
                    {
                        Destroy(curSkillIcon.gameObject);
                        // Releasing above 200 pixels from the bottom uses the skill; releasing
                        // lower cancels and shows the slot again.
                        if (Input.mousePosition.y > 200)
                        {
                            if (clickedSkillUnit)
                            {
                                OnUseSkill(clickedSkillUnit);
                                clickedSkillUnit = null;
                            }
                        }
                        else
                        {
                            HideOrShowClickedUnit(true);
                        }
                        // In both cases BattlePanel is shown again a moment later through
                        // OverUseSkill, replacing any pending call.
                        if (OverUseSkillE != null)
                        {
                            StopCoroutine(OverUseSkillE);
                        }
                        OverUseSkillE = OverUseSkill();
                        StartCoroutine(OverUseSkillE);

                    }

                }
            }
        }
    }
    /// <summary>
    /// Hides or shows the dragged slot object; it does nothing when no slot is selected.
    /// </summary>
    void HideOrShowClickedUnit(bool show)
    {
        if (clickedSkillUnit)
        {
            clickedSkillUnit.gameObject.SetActive(show);
        }
    }
    /// <summary>
    /// Looks up the description by enum value and shows the delete toggle.
    /// </summary>
    void ShowSkillInfo(SkillType type)
    {
        skillInfo.text = GameManager.Instance().skillDefData[(int)type].content;
        deltalBut.gameObject.SetActive(true);
    }
    IEnumerator OverUseSkill()
    {
        // The delay uses scaled time, so at timeScale 0.1 it lasts about 0.1 real seconds.
        yield return new WaitForSeconds(0.01f);
        BattlePanel.Instance().Show(true);
    }
    /// <summary>
    /// 使用底部技能
    /// </summary>
    /// <param name="usedUnit"></param>
    public void OnUseSkill(SkillUnit usedUnit)
    {
        // Applies the effect first, then removes the skill from the bar. Later entries shift left
        // and all six slots are redrawn from the list.
        OnActiveSkill(usedUnit.type);
        int ind = 0;
        for (int i = 0; i < skillUnits.Count; i++)
        {
            if (skillUnits[i] == usedUnit)
            {
                ind = i;
                break;
            }
        }
        skillTypeList.RemoveAt(ind);
        for (int i = 0; i < 6; i++)
        {
            if (i < skillTypeList.Count)
            {
                skillUnits[i].FlashData(skillTypeList[i]);
            }
            else
            {
                skillUnits[i].FlashData(SkillType.none);
            }
        }
        // Shows again the slot object hidden during the drag; it now displays the next type or
        // none.
        usedUnit.gameObject.SetActive(true);
    }
    void OnActiveSkill(SkillType type)
    {
        // Most stat cases apply to curCockList entries 0 to 3, so the list must hold at least four
        // cocks.
        switch (type)
        {
            case SkillType.addShotNum:
                for (int i = 0; i < 4; i++)
                {
                    ScenceManager.Instance().curCockList[i].arrowRef.UpdateBySkill(type);
                }
                break;
            case SkillType.addSpeed:
                for (int i = 0; i < 4; i++)
                {
                    ScenceManager.Instance().curCockList[i].arrowRef.UpdateBySkill(type);
                }
                break;
            case SkillType.subInterval:
                for (int i = 0; i < 4; i++)
                {
                    ScenceManager.Instance().curCockList[i].arrowRef.UpdateBySkill(type);
                }
                break;
            case SkillType.addAllChecken:
                // Tops chickens up to totalCheckenNum, each with a random kind 0, 1 or 2. With 10
                // total and 7 alive, three are added; if the count is already at or over the
                // total, an empty list is passed.
                int addCount = GameManager.Instance().totalCheckenNum - ScenceManager.Instance().curChickenList.Count;
                List<int> newCheckenList = new List<int>();
                for (int i = 0; i < addCount; i++)
                {
                    int ri = Random.Range(0, 3);
                    newCheckenList.Add(ri);
                }
                ScenceManager.Instance().AddNewChecken(newCheckenList);
                break;
            case SkillType.rpg:
                StartCoroutine(DoShot(SkillType.rpg));
                break;
            case SkillType.feilun:
                StartCoroutine(DoShot(SkillType.feilun));
                break;
            case SkillType.biao:
                StartCoroutine(DoShot(SkillType.biao));
                break;
            case SkillType.updateFive:
                for (int i = 0; i < 4; i++)
                {
                    ScenceManager.Instance().curCockList[i].UpdataLevel(5);
                }
                break;
            case SkillType.updataTen:
                for (int i = 0; i < 4; i++)
                {
                    ScenceManager.Instance().curCockList[i].UpdataLevel(10);
                }
                break;
            case SkillType.skipCurWave:
                GameManager.Instance().JumpWave(1);
                break;
            case SkillType.skipFiveWave:
                GameManager.Instance().JumpWave(5);
                break;
            case SkillType.addCrossNum:
                for (int i = 0; i < 4; i++)
                {
                    ScenceManager.Instance().curCockList[i].arrowRef.UpdateBySkill(type);
                }
                break;
            case SkillType.addHurtRange:
                for (int i = 0; i < 4; i++)
                {
                    ScenceManager.Instance().curCockList[i].arrowRef.UpdateBySkill(type);
                }
                break;
            case SkillType.addAttack50:
                for (int i = 0; i < 4; i++)
                {
                    // Flat attack bonuses add to addedAttack on each of the four arrows and stack
                    // with every purchase.
                    ScenceManager.Instance().curCockList[i].arrowRef.data.addedAttack += 50;
                }
                break;
            case SkillType.addAttack100:
                for (int i = 0; i < 4; i++)
                {
                    ScenceManager.Instance().curCockList[i].arrowRef.data.addedAttack += 100;
                }
                break;
            case SkillType.addAttack150:
                for (int i = 0; i < 4; i++)
                {
                    ScenceManager.Instance().curCockList[i].arrowRef.data.addedAttack += 150;
                }
                break;
            case SkillType.addAttack200:
                for (int i = 0; i < 4; i++)
                {
                    ScenceManager.Instance().curCockList[i].arrowRef.data.addedAttack += 200;
                }
                break;
            case SkillType.addAttack500:
                for (int i = 0; i < 4; i++)
                {
                    ScenceManager.Instance().curCockList[i].arrowRef.data.addedAttack += 500;
                }
                break;
            case SkillType.addAttack800:
                for (int i = 0; i < 4; i++)
                {
                    ScenceManager.Instance().curCockList[i].arrowRef.data.addedAttack += 800;
                }
                break;
            case SkillType.addAttack1000:
                for (int i = 0; i < 4; i++)
                {
                    ScenceManager.Instance().curCockList[i].arrowRef.data.addedAttack += 1000;
                }
                break;
            case SkillType.addPingpangNum:
                for (int i = 0; i < 4; i++)
                {
                    // Only arrows with a Dun component get the extra baseCrossNum.
                    if (ScenceManager.Instance().curCockList[i].arrowRef.GetComponent<Dun>())
                    {
                        ScenceManager.Instance().curCockList[i].arrowRef.data.baseCrossNum++;
                    }
                }
                break;
            case SkillType.get100Coin:
                AddCoin(100);
                break;
            case SkillType.get300Coin:
                AddCoin(300);
                break;
            case SkillType.get500Coin:
                AddCoin(500);
                break;
            case SkillType.get1000Coin:
                AddCoin(1000);
                break;
            case SkillType.add10perCoinOutput:
                GameManager.Instance().outputRate += 0.1f;
                break;
            case SkillType.addCheckenSpeed:
                // Chicken speed rises by 1 per use and stops at 8.
                if (GameManager.Instance().checkenSpeed < 8)
                {
                    GameManager.Instance().checkenSpeed++;
                }
                break;
            case SkillType.addCheckenMoveFre:
                GameManager.Instance().checkenFre += 0.1f;
                break;
            case SkillType.invincibleTime:
                CheckenArmo();
                break;
            case SkillType.addNextWaveMonNum:
                // Targets the next wave: the target wave is moved forward to at least curWave + 1.
                // The count is set to +50, or -50 in the next case, replacing rather than adding
                // to an earlier value.
                if (GameManager.Instance().addedNextNumWave < GameManager.Instance().curWave + 1)
                {
                    GameManager.Instance().addedNextNumWave = GameManager.Instance().curWave + 1;
                }
                GameManager.Instance().addedNextNum = 50;
                break;
            case SkillType.subNextWaveMonNum:
                if (GameManager.Instance().addedNextNumWave < GameManager.Instance().curWave + 1)
                {
                    GameManager.Instance().addedNextNumWave = GameManager.Instance().curWave + 1;
                }
                GameManager.Instance().addedNextNum = -50;
                break;
            case SkillType.subNextWaveMon30preHP:
                // Sets the HP reduction rate and calls UpDateWave on every current monster with
                // the current wave; a later purchase replaces the rate.
                GameManager.Instance().subNextHpRate = 0.3f;
                for (int i = 0; i < MonsterCommand.Instance().curMonsterList.Count; i++)
                {
                    MonsterCommand.Instance().curMonsterList[i].UpDateWave(GameManager.Instance().curWave);
                }
                break;
            case SkillType.subNextWaveMon50preHP:
                GameManager.Instance().subNextHpRate = 0.5f;
                for (int i = 0; i < MonsterCommand.Instance().curMonsterList.Count; i++)
                {
                    MonsterCommand.Instance().curMonsterList[i].UpDateWave(GameManager.Instance().curWave);
                }
                break;
            case SkillType.subNextWaveMon75preHP:
                GameManager.Instance().subNextHpRate = 0.75f;
                for (int i = 0; i < MonsterCommand.Instance().curMonsterList.Count; i++)
                {
                    MonsterCommand.Instance().curMonsterList[i].UpDateWave(GameManager.Instance().curWave);
                }
                break;
            case SkillType.addcriptrate1:
                for (int i = 0; i < 4; i++)
                {
                    ScenceManager.Instance().curCockList[i].arrowRef.data.criptRate++;
                }
                break;
        }
    }
    /// <summary>
    /// Fires shotNum volleys of two bullets each from cock point 2 toward the cursor, with 0.3
    /// scaled seconds between volleys.
    /// </summary>
    IEnumerator DoShot(SkillType type)
    {
        //弹射数为基础数+波数*0.1
        int shotNum = 10 + GameManager.Instance().curWave / 10;
        // Integer division, then a cap of 40: wave 57 gives 10 + 5 = 15 shots, and wave 400 gives
        // 50, which is capped to 40.
        if (shotNum > 40)
        {
            shotNum = 40;
        }
        int speed = 8;
        Vector3 forceTagetPos = Vector3.zero;
        RaycastHit hit;
        // Aims at the cursor's hit point on the z = 0 plane; if the ray hits nothing the aim point
        // stays at the origin.
        if (Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit))
        {
            Vector3 pos = hit.point;
            pos.z = 0;
            forceTagetPos = pos;
        }
        Vector3 oriPos = ScenceManager.Instance().cockTList[2].position;
        // One random offset of up to ±3 in x and ±2 in y is applied to the aim point of the whole
        // burst.
        forceTagetPos += new Vector3(Random.Range(-3f, 3f), Random.Range(-2f, 2f));
        // The bullet counter goes up by shotNum at the start, although each shot spawns two
        // bullets.
        GameManager.Instance().bulletNum += shotNum;
        for (int i = 0; i < shotNum; i++)
        {
            // The vertical spread grows with the shot index: shot i is offset by a random
            // ±0.15·(i+1) plus 0.1, so later shots fan out wider.
            Vector3 bias = Vector3.up * Random.Range(-0.15f, 0.15f) * (i + 1) + Vector3.up * 0.1f;
            // From the second shot on, oriPos holds the random spawn point of the previous bullet,
            // so the aim is measured from there.
            Vector3 tagetV = forceTagetPos + bias - oriPos;
            // Flight time at speed 8. The upward term 9.8/2·t offsets gravity over that time: a
            // distance of 16 gives t = 2 and adds 9.8 upward.
            float flyTime = tagetV.magnitude / speed;
            float addV = 9.8f / 2 * flyTime;
            Vector3 shotV = tagetV.normalized * speed + Vector3.up * addV;
            shotV.z = 0;
            Bullet bulletRef = feilun;
            if (type == SkillType.rpg)
            {
                bulletRef = rpg;
            }
            else if (type == SkillType.biao)
            {
                bulletRef = biao;
            }
            for (int j = 0; j < 2; j++)
            {
                Bullet b = Instantiate(bulletRef);
                // Each bullet gets its own WeaponData built from the definition for its ID and
                // scaled to the current wave.
                b.data = new WeaponData(GameManager.Instance().weaponDefData[b.ID]);
                b.OnUpdate(GameManager.Instance().curWave);
                b.gameObject.SetActive(true);
                // shotV sets the facing. The rigidbody then moves along the same direction at a
                // fixed speed of 10, so shotV's length is not used as the speed.
                b.transform.forward = shotV;
                oriPos = ScenceManager.Instance().cockTList[2].position;
                // Each bullet spawns at a random height from -2 to +3 around cock point 2, with a
                // small random z.
                oriPos += Vector3.up * Random.Range(-2f, 3f);
                oriPos.z = Random.Range(-0.05f, 0.05f);
                b.transform.position = oriPos;
                b.SetOwnerAndFlyTime(null, flyTime);
                b.rig.velocity = shotV.normalized * 10;
                // The two bullets of a shot are spawned one frame apart.
                yield return null;
            }
            yield return new WaitForSeconds(0.3f);
        }
    }
    void AddCoin(int num)
    {
        // Adds the coins through GameManager.UpdateCoin with true as its second argument.
        GameManager.Instance().UpdateCoin(num, true);
    }
   
    /// <summary>
    /// Calls Armo on every chicken currently alive.
    /// </summary>
    void CheckenArmo()
    {
        foreach (Chicken c in ScenceManager.Instance().curChickenList)
        {
            c.Armo();
        }
    }
}
