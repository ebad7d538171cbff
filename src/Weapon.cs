/*
 * Component holding a weapon's level, attack, speed, interval, shot count, crossing count and a
 * Bullet reference. Its getters return these fields directly, and Init, Start, Update, OnUpdate
 * and DoShot do nothing.
 */
using UnityEngine;

public class Weapon : MonoBehaviour
{
    public int level;
    public float attack;
    public float speed;

    public float attackInterval;
    public int shotNum = 1;
    public bool canMul;
    
    public int crossNum;

    

    public Bullet bullet;
    
   
    public void Init()
    {
        
    }
    
    
    void Start()
    {
        
    }

    
    void Update()
    {
        
    }

    public virtual float GetSpeed()
    {
        return speed;
    }

    public virtual float GetInterval()
    {
        return attackInterval;
    }

    public virtual int GetShotNum()
    {
        return shotNum;
    }

    public virtual void OnUpdate(int curLv)
    {
        
    }

    public void DoShot()
    {
        
    }
   
}
