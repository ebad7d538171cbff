/*
 * Keeps a private inactive copy of its chosen weapon and, while GameManager.setIsOver is true and
 * failed is false, fires that copy's shot count at the forced point or at a lead ahead of the
 * nearest living monster. Each shot is a fresh active copy with its own WeaponData.
 */
using UnityEngine;

//炮台公鸡：按武器的间隔向最近的怪物或点击的位置射击
public class Cock : MonoBehaviour
{
    public Bullet arrowUnit;//选中的武器
    public Bullet arrowRef;//本公鸡自己的武器副本，保存等级和数值
    public Vector3 forceTagetPos;//点击的位置，没有时为 Vector3.zero
    float refTime;

    public void InitWeapon(WeaponData data)
    {
        if (arrowRef)
        {
            Destroy(arrowRef.gameObject);
        }
        // The copy is parented to the cock and switched off; every shot is cloned from it.
        arrowRef = Instantiate(arrowUnit, transform.position, Quaternion.identity, transform);
        arrowRef.gameObject.SetActive(false);
        // Each cock keeps its own copy, so a skill applied to all four counts once for each.
        arrowRef.data = new WeaponData(data ?? GameManager.Instance().weaponDefData[arrowUnit.ID]);
        arrowRef.level = arrowRef.data.level;
        arrowRef.Init();
    }

    public void UpdataLevel(int levels)
    {
        arrowRef.data.level += levels;
        arrowRef.level += levels;
        arrowRef.OnUpdate(arrowRef.data.level);
    }

    public int GetUpdateCost()
    {
        return arrowRef.GetCost();
    }

    void Update()
    {
        if (!GameManager.Instance().setIsOver || GameManager.Instance().failed || !arrowRef || Time.time - refTime < arrowRef.GetInterval())
        {
            return;
        }
        Vector3 taget = forceTagetPos;
        if (taget == Vector3.zero)
        {
            Monster mon = GetNearestMonster();
            if (mon == null)
            {
                return;
            }
            // Aims where the monster will be when the shot lands.
            taget = mon.transform.position;
            // Lead example: a monster 10 units away moving at speed 1, with a bullet speed of 10,
            // is aimed 1 unit to its left.
            taget += Vector3.left * mon.speed * ((taget - transform.position).magnitude / arrowRef.GetSpeed());
        }
        refTime = Time.time;
        // Extra shots aim 0.3 units higher each, so the third shot aims 0.6 above the target.
        for (int i = 0; i < arrowRef.GetShotNum(); i++)
        {
            // Same lob as SkillManager.DoShot: upward speed g·t/2 reaches the target in the flight time.
            Vector3 tagetV = taget + Vector3.up * (0.3f * i) - transform.position;
            float flyTime = tagetV.magnitude / arrowRef.GetSpeed();
            Vector3 shotV = tagetV.normalized * arrowRef.GetSpeed() + Vector3.up * (9.8f / 2 * flyTime);
            // z is zeroed so that shots stay in the play plane.
            shotV.z = 0;
            Bullet b = Instantiate(arrowRef, transform.position, Quaternion.identity);
            b.data = new WeaponData(arrowRef.data);
            b.gameObject.SetActive(true);
            b.transform.forward = shotV;
            b.SetOwnerAndFlyTime(this, flyTime);
            b.rig.velocity = shotV;
            GameManager.Instance().bulletNum++;
        }
    }

    Monster GetNearestMonster()
    {
        Monster nearest = null;
        foreach (Monster m in MonsterCommand.Instance().curMonsterList)
        {
            // Destroyed, inactive and dead monsters are skipped; at equal distance the earlier
            // monster in the list is kept.
            if (m && m.gameObject.activeInHierarchy && m.HP > 0 && (nearest == null ||
                (m.transform.position - transform.position).magnitude < (nearest.transform.position - transform.position).magnitude))
            {
                nearest = m;
            }
        }
        return nearest;
    }
}
