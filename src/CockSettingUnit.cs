/*
 * Shows a turret's weapon-base texture, picked from weaponBaseList by weapon index.
 */
using System.Collections.Generic;
using UnityEngine;

public class CockSettingUnit : MonoBehaviour
{
    public UITexture weapojnBase;
    public List<Texture> weaponBaseList =new List<Texture>();
    void Start()
    {
        
    }

    //按照索引刷新界面
    public void FlashData(int index) {
        weapojnBase.mainTexture = weaponBaseList[index];
    }


}
