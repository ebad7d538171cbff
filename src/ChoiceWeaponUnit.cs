using UnityEngine;

public class ChoiceWeaponUnit : MonoBehaviour
{
    public UISprite lockIcon;
    // Start is called before the first frame update
    void Start()
    {

    }
    public void FlashData(int index)
    {
        // Index 0 is always shown unlocked, whatever the unlocked list holds.
        lockIcon.gameObject.SetActive(!GameManager.Instance().unLockedWeaponIndex.Contains(index) && index != 0);
    }
}
