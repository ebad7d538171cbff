using System.Collections.Generic;
using UnityEngine;

//场景管理：地图背景、炮台公鸡和小鸡
public class ScenceManager : MonoBehaviour
{
    public List<Transform> cockTList = new List<Transform>();//公鸡的位置，2 号也是技能发射点
    public List<Cock> cockPrefabs = new List<Cock>();
    public List<Chicken> checkenPrefabs = new List<Chicken>();
    public List<GameObject> maps = new List<GameObject>();//每种关卡类型的背景
    public Transform checkenT;//小鸡活动的地面中心
    public List<Cock> curCockList = new List<Cock>();
    public List<Chicken> curChickenList = new List<Chicken>();
    static ScenceManager instance;

    public static ScenceManager Instance()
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

    public void InitScence()
    {
        for (int i = 0; i < maps.Count; i++)
        {
            maps[i].SetActive(i == GameManager.Instance().mapType);
        }
    }

    public void Clear()
    {
        foreach (Cock c in curCockList)
        {
            Destroy(c.gameObject);
        }
        foreach (Chicken c in curChickenList)
        {
            Destroy(c.gameObject);
        }
        curCockList.Clear();
        curChickenList.Clear();
    }

    public void InitCock(List<int> types)
    {
        for (int i = 0; i < types.Count; i++)
        {
            curCockList.Add(Instantiate(cockPrefabs[types[i]], cockTList[i].position, Quaternion.identity, cockTList[i]));
        }
    }

    public void InitCheckens(List<int> kinds)
    {
        AddNewChecken(kinds);
    }

    public void AddNewChecken(List<int> kinds)
    {
        foreach (int kind in kinds)
        {
            Vector3 pos = checkenT.position + Vector3.right * Random.Range(-Chicken.range, Chicken.range);
            curChickenList.Add(Instantiate(checkenPrefabs[kind], pos, Quaternion.identity));
        }
    }

    public string GetWeaponDataStr()
    {
        return JsonUtility.ToJson(curCockList[0].arrowRef.data);
    }
}
