/*
 * Shows the four cock units and returns to the battle panel on close; it also remembers which unit
 * a watched ad should upgrade.
 */
using System.Collections.Generic;
using UnityEngine;

//公鸡信息界面：四个公鸡的等级和升级
public class CockInfoPanel : MonoBehaviour
{
    public GameObject view;
    public List<CockUnit> cockUnits = new List<CockUnit>();
    public UIButton closeBut;
    public CockUnit adUnit;//看完广告后升级的单元
    static CockInfoPanel instance;

    public static CockInfoPanel Instance()
    {
        return instance;
    }

    void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
        EventDelegate.Add(closeBut.onClick, () =>
        {
            view.SetActive(false);
            BattlePanel.Instance().Show(true);
        });
    }

    public void FlashData()
    {
        view.SetActive(true);
        foreach (CockUnit unit in cockUnits)
        {
            unit.FlashData();
        }
    }

    public void OnShowAD(CockUnit unit)
    {
        // Must be called before the ad is shown: ADManager's reward 0 upgrades whatever unit is
        // stored here.
        adUnit = unit;
    }
}
