/*
 * Shows the end-of-battle result from GameManager's counters, records the passed level on a win,
 * and wires the revive and home buttons.
 */
using System;
using UnityEngine;

//结算界面：胜利或失败，失败时可以复活
public class ClearingPanel : MonoBehaviour
{
    public GameObject view;
    public UILabel title;
    public UILabel waveLabel;
    public UILabel killLabel;
    public UILabel timeLabel;
    public UIButton reviveBut;
    public UIButton homeBut;
    public AddChickenWin addChickenWin;
    static ClearingPanel instance;

    public static ClearingPanel Instance()
    {
        return instance;
    }

    void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
        // Handlers are added in Awake, so reviveBut, homeBut and addChickenWin must be assigned
        // before the object wakes.
        EventDelegate.Add(reviveBut.onClick, () =>
        {
            addChickenWin.gameObject.SetActive(true);
        });
        EventDelegate.Add(homeBut.onClick, () =>
        {
            OnHome();
        });
    }

    public void FlashData(bool isWin)
    {
        GameManager gm = GameManager.Instance();
        view.SetActive(true);
        title.text = isWin ? "胜利！" : "失败！";
        waveLabel.text = "波次 " + gm.curWave;
        killLabel.text = "击杀 " + gm.killMonNum;
        TimeSpan time = DateTime.Now - gm.starTime;
        // Whole minutes and zero-padded seconds: 125 s gives 2:05.
        timeLabel.text = "用时 " + (int)time.TotalMinutes + ":" + time.Seconds.ToString("00");
        reviveBut.gameObject.SetActive(!isWin);
        // A mapType of 3 or more records nothing; Math.Max keeps a win on an easier level from
        // lowering the saved record.
        if (isWin && gm.mapType < 3)
        {
            // The pass record unlocks the next level type and the next weapon.
            gm.passMapTypeIndex = Math.Max(gm.passMapTypeIndex, gm.mapType);
            PlayerPrefs.SetInt("passKey", gm.passMapTypeIndex);
            gm.UpdateWeaponUnLocked(gm.mapType + 1);
        }
        BattlePanel.Instance().Show(false);
    }

    /// <summary>
    /// Also run by OnHome, so leaving for the start panel hides both revive controls.
    /// </summary>
    public void Reset()
    {
        reviveBut.gameObject.SetActive(false);
        addChickenWin.gameObject.SetActive(false);
    }

    void OnHome()
    {
        Reset();
        view.SetActive(false);
        StarGamePanel.Instance().FlashData();
    }
}
