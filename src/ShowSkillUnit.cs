/*
 * Draws one pause-menu skill slot. Without arguments, FlashData hides the icon; with a type and
 * count, it shows the icon and an "x" count.
 */
using UnityEngine;

public class ShowSkillUnit : MonoBehaviour
{
    public UISprite icon;
    public UILabel numLable;
    void Start()
    {
        
    }


    public void FlashData(SkillType type,int num) {
        icon.alpha = 1;
        icon.spriteName = type.ToString();
        numLable.text = "x"+num.ToString();
    }

    public void FlashData() {
        icon.alpha = 0;
    }
}
