using UnityEngine;

//激励广告：看完后发放奖励
public class ADManager : MonoBehaviour
{
    static ADManager instance;

    public static ADManager Instance()
    {
        return instance;
    }

    void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
    }

    /// <summary>
    /// 0 upgrades the cock unit remembered by CockInfoPanel, 2 unlocks the next skill in the shop,
    /// any other number is that many coins.
    /// </summary>
    public void ShowRewardAd(int num)
    {
        RewardedAdNetwork.Show(() =>
        {
            if (num == 0)
            {
                CockInfoPanel.Instance().adUnit.OnUpdateByAD();
            }
            else if (num == 2)
            {
                SkillManager.Instance().FlashADState();
            }
            else
            {
                GameManager.Instance().UpdateCoin(num);
            }
        });
    }
}
