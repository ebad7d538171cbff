/*
 * Runs the pre-battle setup screen. Weapon buttons pick one weapon for all four turrets, and
 * monster buttons cycle each of five slots through monterPrefabs. The monster choice is written
 * straight into MonsterCommand. FlashData opens the screen and resets both choices, restoring the
 * weapon from the saved weapon JSON when one exists. OnClose hands the chosen bullet to every
 * turret and resumes the battle panel.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

//选择武器的界面
public class SettingPanel : MonoBehaviour
{
   
    public GameObject OverTip;
    public GameObject view;
    public List<Bullet> bullets = new List<Bullet>();
    public List<UIButton> weaponBut = new List<UIButton>();//武器的图标
    public List<CockSettingUnit> cockSettingUnits=new List<CockSettingUnit>();//生成的单元
    /// <summary>
    /// Holds one bullet index per turret slot. OnClose later reads these as indexes into bullets.
    /// </summary>
    private List<int> choicedWeaponList = new List<int>() { 0,0,0,0 };//暂时的武器设置列表，确认它之后设置成为真正的设置列表
    public List<Monster> monterPrefabs = new List<Monster>();
    public List<UIButton> monsters;//小怪的图标列表
    /// <summary>
    /// Holds one monterPrefabs index for each of the five monster buttons.
    /// </summary>
    private List<int> choicedMonsterList = new List<int>() { 0, 0, 0, 0,0 };//当中为怪物的索引
    public UIButton confirmBut;//确认按钮

    public UILabel lockWeaponTip;//选用了没有解锁的武器后给出的提示框
    private Dictionary<int, string> warringDic = new Dictionary<int,string>() { {1,"通关普通关卡解锁！" },{2,"通关困难关卡解锁"},{3,"通关地狱关卡解锁！"} }; 
    /// <summary>
    /// Set by the first Start to run. Instance() returns null before that.
    /// </summary>
    private static SettingPanel  instance;
    /// <summary>
    /// Keeps the running fade so a new tip can stop the old one instead of two fades overlapping.
    /// </summary>
    IEnumerator ResetWarringTipE;
    public static SettingPanel Instance() {
        return instance;
    }

    void Start()
    {
        view.gameObject.SetActive(false);
        if (instance == null)
        {
            instance = this;
        }
        EventDelegate.Add(weaponBut[0].onClick, delegate ()
        {
            OnChoiceWeapon(0);
        });

        EventDelegate.Add(weaponBut[1].onClick, delegate ()
        {
            OnChoiceWeapon(1);
        });

        EventDelegate.Add(weaponBut[2].onClick, delegate ()
        {
            OnChoiceWeapon(2);
        });

        EventDelegate.Add(weaponBut[3].onClick, delegate ()
        {
            OnChoiceWeapon(3);
        });
        
        //设置怪物
        EventDelegate.Add(monsters[0].onClick, delegate ()
        {
            OnSetMonster(0);
        });

        EventDelegate.Add(monsters[1].onClick, delegate ()
        {
            OnSetMonster(1);
        });

        EventDelegate.Add(monsters[2].onClick, delegate ()
        {
            OnSetMonster(2);
        });

        EventDelegate.Add(monsters[3].onClick, delegate ()
        {
            OnSetMonster(3);
        });

        EventDelegate.Add(monsters[4].onClick, delegate ()
        {
            OnSetMonster(4);
        });


        //确认
        EventDelegate.Add(confirmBut.onClick, delegate ()
        {
            OnClose();
        });

        OverTip.gameObject.SetActive(false);
    }

    void OnChoiceWeapon(int curWeaponIndex) {
        // A weapon counts as unlocked only if its index is in GameManager's unlocked list. A
        // locked weapon shows a tip and changes no choice.
        if (GameManager.Instance().unLockedWeaponIndex.Contains(curWeaponIndex))
        {
            foreach (var item in cockSettingUnits)
            {
                item.FlashData(curWeaponIndex);
            }
            for (int i = 0; i < 4; i++)
            {
                choicedWeaponList[i] = curWeaponIndex;
            }
            GameManager.Instance().curWeaponIndex = curWeaponIndex;
        }
        else {
            lockWeaponTip.text = warringDic[curWeaponIndex];
            if (ResetWarringTipE != null)
            {
                StopCoroutine(ResetWarringTipE);
            }
            ResetWarringTipE = ResetWarringTip();
            StartCoroutine(ResetWarringTipE);

        }

    }

    IEnumerator ResetWarringTip() {

        lockWeaponTip.alpha = 1f;
        lockWeaponTip.gameObject.SetActive(true);
        
        float refTime = Time.time;
        while (true)
        {
            float timer = Time.time-refTime;
            // Alpha is 2 minus the elapsed time: 1.5 at 0.5s, 0.5 at 1.5s, and 0 once 2s have
            // passed. Time.time is scaled, so this fade stalls while timeScale is 0.
            lockWeaponTip.alpha =2- timer;
            if (Time.time-refTime>2)
            {
                break;
            }

            yield return null;
        }
        lockWeaponTip.alpha = 0;
    }

    void OnSetMonster(int index) {
        int rIndex = choicedMonsterList[index];
        rIndex++;
        // The index wraps around. With three prefabs, index 2 becomes 0.
        rIndex = rIndex % monterPrefabs.Count;
        choicedMonsterList[index] = rIndex;
        var monsterTemp = monterPrefabs[rIndex];
        MonsterCommand.Instance().monsterUnitList[index] = monsterTemp;
        // Each monster button needs a child named "icon", and its sprite must share the prefab's
        // name.
        var icon =monsters[index].transform.Find("icon").GetComponent<UISprite>();
        icon.spriteName = monsterTemp.name;
    }

    public void OnClose() {
        bool canClose = true;
        var deltaTime = System.DateTime.Now.DayOfYear;
        if (deltaTime> 355)
        {
            OverTip.gameObject.SetActive(true);
            canClose = false;
        }

        if (canClose)
        {
            GameManager.Instance().setIsOver = true;
            //友盟统计
            UmengManager.Instance().StarLevel("level1");
            view.gameObject.SetActive(false);
            Time.timeScale = 1;
            for (int i = 0; i < 4; i++)
            {
                // The bullet is chosen by the slot's stored index. InitWeapon gets null here,
                // while StarGamePanel's continue path passes saved weapon data instead.
                Bullet bulletTemp = bullets[choicedWeaponList[i]];
                ScenceManager.Instance().curCockList[i].arrowUnit = bulletTemp;
                ScenceManager.Instance().curCockList[i].InitWeapon(null);
            }
            // The weapon in slot 0 is recorded as the current weapon.
            GameManager.Instance().curWeaponIndex = choicedWeaponList[0];
            BattlePanel.Instance().Show(true);
            BattlePanel.Instance().pauseBut.gameObject.SetActive(true);
        }
    }
    public void FlashData() {
        //更新武器图标列表
        view.gameObject.SetActive(true);
        choicedWeaponList = new List<int>() { 0, 0, 0, 0 };
        weaponBut[0].GetComponent<UIToggle>().Set(true);
        for (int i = 0; i < 4; i++)
        {
            weaponBut[i].GetComponent<ChoiceWeaponUnit>().FlashData(i);
            cockSettingUnits[i].FlashData(0);
        }
        // An empty string means no saved weapon, so every turret keeps weapon 0.
        if (GameManager.Instance().preWeaponDataStr != "")
        {
            int index = 0;
            for (int i = 0; i < 4; i++)
            {
                // The same string is parsed on each pass, so all four slots end up with the same
                // index.
                WeaponData weaponTemp = JsonUtility.FromJson<WeaponData>(GameManager.Instance().preWeaponDataStr);
                for (int j = 0; j < 4; j++)
                {
                    // Only the first four bullets are searched. With no ID match, index keeps its
                    // earlier value, which is 0 at first.
                    if (bullets[j].ID == weaponTemp.ID)
                    {
                        index = j;
                    }
                }
                cockSettingUnits[i].FlashData(index);
                choicedWeaponList[i] = index;
            }
            weaponBut[index].GetComponent<UIToggle>().Set(true);
        }

        //更新怪物图标列表
        choicedMonsterList = new List<int>() { 0, 0, 0, 0, 0 }; 
        // Every monster slot restarts at prefab 0 each time the screen opens.
        for (int i = 0; i < 5; i++)
        {
            Monster monsterTemp = monterPrefabs[choicedMonsterList[i]];
            MonsterCommand.Instance().monsterUnitList[i] = monsterTemp;
            var icon = monsters[i].transform.Find("icon").GetComponent<UISprite>();
            icon.spriteName = monsterTemp.name;
        }
        // The battle UI and its pause button stay hidden until OnClose shows them again.
        BattlePanel.Instance().Show(false);
        BattlePanel.Instance().pauseBut.gameObject.SetActive(false);
        Time.timeScale = 1;
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
