using System.Collections;
using System.Collections.Generic;
using UnityEngine;

//怪物生成：按波次生成怪物，每隔 spawnMonInterval 秒放出一个
public class MonsterCommand : MonoBehaviour
{
    public List<Monster> monsterUnitList = new List<Monster>();//五个怪物位
    public List<Monster> curMonsterList = new List<Monster>();
    public bool curWaveIsOver = true;
    public MapData mapData;
    public Transform spawnT;//右边的出生点
    static MonsterCommand instance;
    IEnumerator ReleaseE;

    public static MonsterCommand Instance()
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

    public void InitMonsterByMap(int mapID)
    {
        mapData = GameManager.Instance().mapDefData[mapID];
    }

    public void InitMonster(int num, int wave)
    {
        for (int i = 0; i < num; i++)
        {
            Monster prefab = monsterUnitList[i % monsterUnitList.Count];
            Vector3 pos = new Vector3(spawnT.position.x, prefab.transform.position.y, 0);
            Monster mon = Instantiate(prefab, pos, Quaternion.identity);
            mon.gameObject.SetActive(false);
            mon.UpDateWave(wave);
            curMonsterList.Add(mon);
        }
        if (ReleaseE != null)
        {
            StopCoroutine(ReleaseE);
        }
        ReleaseE = Release();
        StartCoroutine(ReleaseE);
    }

    IEnumerator Release()
    {
        while (true)
        {
            Monster next = curMonsterList.Find(m => m && !m.gameObject.activeSelf);
            if (next == null)
            {
                yield break;
            }
            next.gameObject.SetActive(true);
            yield return new WaitForSeconds(GameManager.Instance().spawnMonInterval);
        }
    }

    public void Clear()
    {
        foreach (Monster m in curMonsterList)
        {
            Destroy(m.gameObject);
        }
        curMonsterList.Clear();
        curWaveIsOver = true;
    }

    void Update()
    {
        // The wave is over once no monster of it is left.
        if (!curWaveIsOver && curMonsterList.Count == 0)
        {
            curWaveIsOver = true;
        }
    }
}
