/*
 * Shows and upgrades one turret, which it looks up in ScenceManager's curCockList at the index
 * slot. A coin upgrade adds one level, but only when enough coins are held. An ad upgrade first
 * registers this unit with CockInfoPanel, and OnUpdateByAD later adds five levels.
 */
using UnityEngine;

//炮台UI的状态
public class CockUnit : MonoBehaviour
{
    public int index;
    public UISprite cockIcon;
    public UILabel lv;
    public int curLv;
    public UILabel coinNum;
    void Start()
    {
        
    }
    
    //使用金币进行升级
    void UpdateByCoin() {
        int costNum = ScenceManager.Instance().curCockList[index].GetUpdateCost();
        if (GameManager.Instance().coinNum >= costNum)
        {
            GameManager.Instance().coinNum -= costNum;
            ScenceManager.Instance().curCockList[index].UpdataLevel(1);
        }
        // The info panel is refreshed even when there were too few coins.
        CockInfoPanel.Instance().FlashData();
    }

    //使用广告进行升级
    void UpdateByAD() {
        CockInfoPanel.Instance().OnShowAD(this);
        ADManager.Instance().ShowRewardAd(0);
    }

    public void OnUpdateByAD()
    {
        ScenceManager.Instance().curCockList[index].UpdataLevel(5);
        FlashData();
    }

    public void FlashData() {
        int costNum =ScenceManager.Instance().curCockList[index].GetUpdateCost();
        coinNum.text =costNum.ToString();
        curLv = ScenceManager.Instance().curCockList[index].arrowRef.data.level;
        // The stored level is zero-based, so level 0 shows as "lv 1".
        lv.text = "lv "+(curLv+1).ToString();
    }

}
