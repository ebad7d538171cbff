/*
 * Base projectile component that holds a WeaponData, copies its base values and percent rates into
 * its own fields on Init, and lets data recompute levelled stats through OnUpdate. Unity's Update,
 * OnTriggerEnter and OnCollisionEnter are forwarded to virtual hooks with empty bodies, which
 * projectile types override for movement and hits. If SetOwnerAndFlyTime is not called, owner
 * stays null and flyTime stays 0, so types that wait for flyTime act on their first frame.
 */
using System.Collections.Generic;
using UnityEngine;

public class Bullet : MonoBehaviour
{
    public int ID;
    public WeaponData data;
    public int level;
    public bool canMul = true;
    
    public int baseAttack;
    public float attackRate;
    
    public int baseSpeed = 5;
    public float speedRate = 0.5f;
    
    public float baseInterval = 1.0f;
    public float intervalRate = 0.05f;
    
    public int baseCrossNum = 1;
    public float crossNumRate;
    
    public int baseShotNum = 1;
    public float shotNumRate;
    
    
    public int baseRange = 1;
    public float rangeRate;

    public int baseCoin = 500;
    /// <summary>
    /// Four cost steps, one per 20 levels; GetCost indexes entries 0 to 3.
    /// </summary>
    public List<int> coinRate = new List<int>(new []{500, 500, 500, 500});

    protected float flyTime;
    
    protected Cock owner;

    public Rigidbody rig;
    
    public BoxCollider boxCollider;

    public GameObject hurtVfx;
    public GameObject bombVfx;
    public GameObject tailVfx;

    public int AddedAttack = 0;
    public void Start()
    {
        if (tailVfx)
        {
            // The trail effect is parented to the projectile so it follows it.
            Instantiate(tailVfx, this.transform.position, Quaternion.identity, this.transform);
        }
        
    }

    public virtual void Init()
    {

        baseAttack = data.baseAttack;
        attackRate = data.attackRate;
        
        baseSpeed = data.baseSpeed;
        // Rates arrive as percentages and are stored as fractions, so 50 becomes 0.5.
        speedRate = data.speedRate * 0.01f;
        
        baseInterval = data.baseInterval;
        intervalRate =data.intervalRate * 0.01f;
        
        baseCrossNum = data.baseCrossNum;
        crossNumRate = data.crossNumRate*0.01f;
        
        baseShotNum = data.baseShotNum;
        shotNumRate = data.shotNumRate * 0.01f;
        
        baseRange = data.baseRange;
        rangeRate = data.rangeRate * 0.01f;

        baseCoin = data.baseCoin;
        coinRate[0] = data.coinRate0;
        coinRate[1] = data.coinRate1;
        coinRate[2] = data.coinRate2;
        coinRate[3] = data.coinRate3;
        // Init ends by applying data.level, so the level-dependent values in data are rebuilt
        // right after the copy.
        OnUpdate(data.level);
    }

    public void SetOwnerAndFlyTime(Cock cock, float flyTime)
    {
        owner = cock;
        this.flyTime = flyTime;
    }
    
    /// <summary>
    /// These getters read data, not the fields that Init filled.
    /// </summary>
    public virtual float GetSpeed()
    {
        return data.speed;
    }

    public virtual float GetInterval()
    {
        return data.attackInterval;
    }

    public virtual int GetShotNum()
    {
        return data.shotNum;
    }

    public virtual float GetAttack()
    {
        return data.attack + data.addedAttack;
    }

    public virtual int GetCost()
    {
        // Level 45 gives step 2, so the cost is baseCoin + 45 × coinRate[2]; level 60 and above
        // stay on step 3.
        int gdLv = data.level / 20;
        if (gdLv >= 3)
        {
            gdLv = 3;
        }

        return data.baseCoin + (data.level)*coinRate[gdLv];
    }

    public virtual void OnUpdate(int level)
    {
        data.UpdateByLevel(level);
        AddAttrValue();
    }

    public void UpdateBySkill(SkillType type)
    {
        switch (type)
        {
            case SkillType.addShotNum:
                data.baseShotNum++;
                break;          
            case SkillType.addSpeed:
                data.baseSpeed++;
                break;
            case SkillType.subInterval:
                data.subedInterval+=2;
                break;
            case SkillType.addCrossNum:
                data.baseCrossNum++;
                break;
            case SkillType.addHurtRange:
                data.range += 0.2f;
                break;
        }
        // This recomputes from the changed base value. The caps below come after it, so they act
        // on whatever OnUpdate leaves in data and are not undone by it here.
        OnUpdate(data.level);
        
        
        if(data.shotNum > 20)
        {
            data.shotNum = 20;
        }

        if (data.speed > 25)
        {
            data.speed = 25f;
        }

        if (data.attackInterval < 0.2f)
        {
            data.attackInterval = 0.2f;
        }
    }


    public virtual void AddAttrValue()
    {
        
    }

    void Update()
    {
        FlashInUpdate();
    }

    public virtual void FlashInUpdate()
    {
        
    }
    
    void OnTriggerEnter(Collider other)
    {
        OnTriggerEvent(other);
    }

    public virtual void OnTriggerEvent(Collider other)
    {
        
    }

    void OnCollisionEnter(Collision collision)
    {
        OnCollisionEvent(collision);
    }

    public virtual void OnCollisionEvent(Collision collision)
    {
        
    }
}
