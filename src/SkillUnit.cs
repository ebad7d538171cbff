/*
 * Draws one selectable skill slot and sends delete clicks, with itself, to SkillManager.
 */
using UnityEngine;

//技能单元，用于界面展示
public class SkillUnit : MonoBehaviour
{
    public SkillType type;//技能类型
    public UISprite bg;
    public UILabel coinNum;
    public UISprite icon;
    public UIButton delBut;
    public BoxCollider boxCollider;
    void Start()
    {
        delBut.gameObject.SetActive(false);
        EventDelegate.Add(delBut.onClick, delegate ()
        {
            OnClickDel();
        });
    }

    void OnClickDel() {
        SkillManager.Instance().OnDelSkill(this);
    }

    public void FlashData(SkillType type) {
        this.type = type;
        // With type none the collider is disabled and every visual is hidden, so empty slots can't
        // be clicked.
        boxCollider.enabled = type != SkillType.none;
        bg.alpha = type == SkillType.none ? 0 : 1;
        // The price badge is the sprite on the label's parent.
        coinNum.transform.parent.GetComponent<UISprite>().alpha = type == SkillType.none ? 0 : 1;
        icon.alpha = type == SkillType.none ? 0 : 1;
        icon.spriteName = type.ToString();
        coinNum.text = GetSkillCoinNum().ToString();
    }

    public  int GetSkillCoinNum() {
        // Every type gets the same fixed price of 200.
        return 200;
    }
}
