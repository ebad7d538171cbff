/*
 * Runs the pause window. The ad button requests a reward ad for the battle panel's coin amount,
 * then closes the window. Closing hides the window and shows the battle panel again. FlashData
 * lists the skills used so far.
 */
using System.Collections.Generic;
using UnityEngine;

public class PauseWin : MonoBehaviour
{
    public UIButton adBut;
    public UIButton close;
    public List<ShowSkillUnit> skillUnits = new List<ShowSkillUnit>();
    void Start()
    {
        EventDelegate.Add(adBut.onClick, delegate ()
        {
            OnAD();
        });
        EventDelegate.Add(close.onClick, delegate ()
        {
            OnClose();
        });
    }

    void OnAD() {
        int curCoinNum = BattlePanel.Instance().GetCoinNumByAD();
        ADManager.Instance().ShowRewardAd( curCoinNum);
        OnClose();
    }

    public void FlashData() {
        // Every slot is blanked first, so slots left over from a previous refresh don't keep stale
        // icons.
        foreach (var item in skillUnits)
        {
            item.FlashData();
        }

        //更新数据
        int index = 0;
        foreach (var item in SkillManager.Instance().skillUsedNum)
        {
            if (item.Value > 0) {
                // Only the first 27 used skills are shown. Skills with a zero count are skipped
                // and don't take a slot.
                if (index<27)
                {
                    skillUnits[index].FlashData(item.Key, item.Value);
                }     
                index++;
            }
        }
    }

    void OnClose()
    {
        gameObject.SetActive(false);
        BattlePanel.Instance().Show(true);
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
