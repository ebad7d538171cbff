/*
 * Fills one skill choice card. It copies the skill's defaults from GameManager, scales them by how
 * often SkillManager has recorded the skill as used, and sets the price shown.
 */
using UnityEngine;

public class ChoiceSkillUnit : MonoBehaviour
{

    public SkillData data;
    public SkillType type;
    public UISprite icon;
    public UILabel nameLabel;
    public UISprite ad;
    public UILabel coinNum;
    private int oriCost;
    public int cost;
    // Start is called before the first frame update
    void Start()
    {
    }
    public void FlashData(SkillType type, int unLockStep = 1)
    {
        this.type = type;
        icon.spriteName = type.ToString();
        ad.gameObject.SetActive(false);

        data = new SkillData(GameManager.Instance().skillDefData[(int)type]);
        // The first time a type appears it gets a count of zero, so the lookup below finds a key.
        if (!SkillManager.Instance().skillUsedNum.ContainsKey(type))
        {
            SkillManager.Instance().skillUsedNum.Add(type, 0);
        }
        data.InitDataByWave(SkillManager.Instance().skillUsedNum[type]);
        nameLabel.text = data.content;
        oriCost = data.cost;
        cost = oriCost;
        // From wave 10, unLockStep 1 halves the cost with integer division (75 becomes 37) and 2
        // or more makes it free. Below wave 10 the full cost applies.
        if (GameManager.Instance().curWave >= 10)
        {
            if (unLockStep == 1)
            {
                cost = oriCost / 2;
            }
            else if (unLockStep >= 2)
            {
                cost = 0;
            }
        }
        coinNum.text = cost.ToString();
        // The price turns red when it can't be afforded and is hidden when the skill is free.
        coinNum.color = cost <= GameManager.Instance().coinNum ? Color.white : Color.red;
        coinNum.gameObject.SetActive(cost > 0);
    }


}
