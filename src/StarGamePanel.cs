/*
 * Runs the title screen. On start it fades a mask out and fills in the buttons. Continue rebuilds
 * the saved map and gives all four turrets the saved weapon. New game opens the difficulty choice,
 * and EnterLevel checks unlock progress before it starts a fresh map and opens SettingPanel.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

//游戏封面，开始游戏和继续游戏的界面
public class StarGamePanel : MonoBehaviour
{
    public GameObject view;
    public GameObject butG;
    public UIButton goOnBut;
    public UIButton newGameBut;
    public GameObject choiceLevelG;
    public UIButton normalBut;
    public UIButton hardBut;
    public UIButton hellBut;
    public UIButton unLessBut;
    public UILabel lockMapTip;
    public UISprite mask;
    /// <summary>
    /// There is no key for 0 because typeId 0 is always allowed, so the lookup is never made for
    /// it.
    /// </summary>
    private Dictionary<int,string> warringDic = new Dictionary<int,string>(){ { 1, "通关普通关卡解锁！" },{2,"通关困难关卡解锁" },{3,"通关普通关卡解锁！" }};
    private static StarGamePanel  instance;
    IEnumerator ShowTipE;
    public static StarGamePanel Instance() {
        return instance;
    }
    void Start()
    {
       

        if (instance == null)
        {
            instance = this;
        }
        EventDelegate.Add(goOnBut.onClick, delegate ()
        {
            OnGoOnGame();
        });

        EventDelegate.Add(newGameBut.onClick, delegate ()
        {
            OnNewGame();
        });

        EventDelegate.Add(normalBut.onClick, delegate ()
        {
            EnterLevel(0);
        });

        EventDelegate.Add(hardBut.onClick, delegate ()
        {
            EnterLevel(1);
        });

        EventDelegate.Add(hellBut.onClick, delegate ()
        {
            EnterLevel(2);
        });

        EventDelegate.Add(unLessBut.onClick, delegate ()
        {
            EnterLevel(3);
        });

        StartCoroutine(showGame());

    }
    IEnumerator showGame() {
        mask.alpha = 1;
        // A realtime wait still ends while timeScale is 0. Time is resumed before the fade,
        // because the fade uses scaled Time.time.
        yield return new WaitForSecondsRealtime(0.3f);
        FlashData();
        Time.timeScale = 1f;
        float reftime = Time.time;
        while (true)
        {
            float timer = Time.time - reftime;
            // The mask fades linearly to clear over one second.
            mask.alpha = 1-timer;
            if (timer>1)
            {
                break;
            }
            yield return null;
        }
        mask.alpha = 0;
    }
    void OnGoOnGame()
    {
        BattlePanel.Instance().Show(true);
        BattlePanel.Instance().pauseBut.gameObject.SetActive(true);
        // The map is entered from saved data before the turrets receive their weapon.
        GameManager.Instance().SetMapDataAndEnterByPre();
        WeaponData weaponTemp = new WeaponData();
        // Without a saved weapon string, the turrets get bullets[0] and a new, empty WeaponData.
        Bullet bulletTemp = SettingPanel.Instance().bullets[0];
        if (GameManager.Instance().preWeaponDataStr!="")
        {
             weaponTemp = JsonUtility.FromJson<WeaponData>(GameManager.Instance().preWeaponDataStr);
            
            for (int i = 0; i < 4; i++)
            {
                // Takes the first of the first four bullets whose ID matches the saved one.
                if (SettingPanel.Instance().bullets[i].ID== weaponTemp.ID)
                {
                    
                    bulletTemp = SettingPanel.Instance().bullets[i];
                    break;
                }
            }
            
        }
        for (int i = 0; i < 4; i++)
        {
            ScenceManager.Instance().curCockList[i].arrowUnit = bulletTemp;
            ScenceManager.Instance().curCockList[i].InitWeapon(weaponTemp);
        }
        OnClose();
    }

    void OnNewGame() {
        butG.gameObject.SetActive(false);
        choiceLevelG.SetActive(true);
    }

    void EnterLevel(int typeId) {
        var canEnter = true;
        // Unlock rules: typeId 0 is always open. 1 and 3 need passMapTypeIndex of at least 0, and
        // 2 needs at least 1. For example, at -1 only 0 opens, and at 0 types 0, 1 and 3 open.
        if (GameManager.Instance().passMapTypeIndex< typeId-1)
        {
            if (typeId==3 && GameManager.Instance().passMapTypeIndex >= 0)
            {
                canEnter = true;
            }
            else {
                canEnter = false;
            }
            if (typeId==0)
            {
                canEnter = true;
            }
        }

        if (canEnter)
        {
            // Old save data is cleared before the new map type is set and entered. The weapon and
            // monster screen then opens.
            GameManager.Instance().ResetSavedData();
            GameManager.Instance().mapType = typeId;
            GameManager.Instance().SetMapDataAndEnterByNew();
            SettingPanel.Instance().FlashData();
            OnClose();
        }
        else {
            lockMapTip.text = warringDic[typeId];
            if (ShowTipE != null)
            {
                StopCoroutine(ShowTipE);
            }
            ShowTipE = ShowTip();
            StartCoroutine(ShowTipE);
        }
    }

    IEnumerator ShowTip() {
        lockMapTip.alpha = 1f;
        
        // Unscaled time lets the tip fade over its two seconds even while the game is paused.
        float refTime = Time.unscaledTime;
        while (true)
        {
            float timer = Time.unscaledTime - refTime;
            lockMapTip.alpha = 2- timer;
            if (timer> 2)
            {
                break;
            }

            yield return null;
        }
        lockMapTip.alpha = 0;
    }

    public void FlashData() {
        view.gameObject.SetActive(true);
        butG.gameObject.SetActive(true);
        choiceLevelG.SetActive(false);
        // Continue is offered only when a saved wave above 0 exists.
        goOnBut.gameObject.SetActive(GameManager.Instance().preWave>0);

        BattlePanel.Instance().Show(false);
        // Each lock icon shows under the same threshold that EnterLevel applies to that button.
        hardBut.transform.Find("lock").gameObject.SetActive(GameManager.Instance().passMapTypeIndex < 0);
        hellBut.transform.Find("lock").gameObject.SetActive(GameManager.Instance().passMapTypeIndex < 1);
        unLessBut.transform.Find("lock").gameObject.SetActive(GameManager.Instance().passMapTypeIndex < 0);
    }

    void OnClose() {
        view.gameObject.SetActive(false);
    }
   
}
