/*
 * Walks a monster left each frame, takes damage through an optional one-hit shield, pays coins and
 * energy on death, and leaves, taking a chicken with it, when it reaches one that is not
 * protected. Its HP for a wave comes from MonsterCommand's map data.
 */
using UnityEngine;

//怪物：向左走，抓走碰到的小鸡；被击杀后给金币和能量
public class Monster : MonoBehaviour
{
    public float HP;
    public float speed;
    public Rigidbody rig;
    public Shield shield;
    public bool isQiqiu;//气球怪，飞刀会被弹开

    public void UpDateWave(int wave)
    {
        MapData map = MonsterCommand.Instance().mapData;
        // hp 10, hpRate 2, wave 5 and subNextHpRate 0.2 give (10 + 10) × 0.8 = 16.
        HP = (map.hp + map.hpRate * wave) * (1 - GameManager.Instance().subNextHpRate);
        speed = map.speed;
    }

    public void OnHurt(Bullet b)
    {
        OnHurt(b.GetAttack());
    }

    public void OnHurt(float damage)
    {
        if (HP <= 0)
        {
            return;
        }
        // An unbroken shield takes the whole hit and breaks.
        if (shield && !shield.isBreak)
        {
            shield.isBreak = true;
            shield.gameObject.SetActive(false);
            return;
        }
        HP -= damage;
        if (HP <= 0)
        {
            HP = 0;
            GameManager.Instance().killMonNum++;
            // Coins are truncated: coin 5 with an outputRate of 0.5 gives 7.
            GameManager.Instance().UpdateCoin((int)(MonsterCommand.Instance().mapData.coin * (1 + GameManager.Instance().outputRate)));
            GameManager.Instance().UpdateEnergy(1);
            MonsterCommand.Instance().curMonsterList.Remove(this);
            // No longer kinematic, the body falls under physics until it is destroyed 1.5 s later.
            rig.isKinematic = false;
            Destroy(gameObject, 1.5f);
        }
    }

    void Update()
    {
        if (HP <= 0)
        {
            return;
        }
        rig.isKinematic = true;
        transform.position += Vector3.left * speed * Time.deltaTime;
        foreach (Chicken c in ScenceManager.Instance().curChickenList)
        {
            // A monster has reached a chicken once its x is at or left of the chicken's; the first
            // such chicken in the list is taken.
            if (c && !c.IsArmo() && transform.position.x <= c.transform.position.x)
            {
                Destroy(c.gameObject);
                Leave();
                return;
            }
        }
        if (transform.position.x < -10)
        {
            Leave();
        }
    }

    //带着小鸡离开战场
    void Leave()
    {
        MonsterCommand.Instance().curMonsterList.Remove(this);
        Destroy(gameObject);
    }
}
