/*
 * Runs a physics arrow. FlashInUpdate turns the arrow to face along its velocity and destroys it
 * once it leaves the play area. Contacts with layer-10 objects damage their parent Monster, and
 * contacts with layer-11 objects lodge the arrow in them. The trigger handler and the collision
 * handler each spend one crossNum per living monster hit, and set hasAttacked when crossNum runs
 * out. After that, every later contact is ignored. On the trigger path, the final hit also calls
 * SetArrowRig, which either pins the arrow to the monster or knocks it back to fall.
 */
using UnityEngine;

//武器类，普通箭矢的类
public class Arrow : Bullet
{
    /// <summary>
    /// 是否已经进行攻击了，如果攻击了，跳过后续碰撞的攻击逻辑
    /// </summary>
    public bool hasAttacked = false;

    /// <summary>
    /// 重写等级加成属性的方法，和其他武器不同，箭矢是根据升级顺序进行循环的
    /// </summary>
    public override void AddAttrValue()
    {
        // Attack grows by 30 minus the level, and only below level 30. For example, level 5 adds
        // 25 and level 29 adds 1.
        if (level<30)
        {
            data.attack += 30 - level;
        }        
    }

    /// <summary>
    /// 改写了，该方法是具有对速度方向的判断
    /// </summary>
    public override void FlashInUpdate()
    {
        if (rig.isKinematic==false)
        {
            // Normalizing a zero velocity would give a zero forward vector, so the facing is left
            // alone while the arrow is at rest.
            if (rig.velocity != Vector3.zero)
            {
                transform.forward = rig.velocity.normalized;
            }
            
        }
        //加入一个死亡的判定：当高度小于-5或者x位置大于10的时候，自删除
        if (rig.position.y<-5 || rig.position.x >10)
        {
            Destroy(gameObject);
        }
    }

    public override void OnTriggerEvent(Collider other)
    {
        if (hasAttacked==false)
        {
            if (other.gameObject.layer == 10)
            {
                var rootMonster = other.gameObject.GetComponentInParent<Monster>();
                if (rootMonster.HP > 0)
                {
                    // Each living monster touched uses up one pierce. A dead monster (HP at or
                    // below 0) costs none and takes no damage.
                    data.crossNum--;
                    if (data.crossNum <= 0)
                    {
                        // The arrow is marked spent and pinned before damage is applied, so it is
                        // parented to the monster before OnHurt runs.
                        hasAttacked = true;
                        SetArrowRig(rootMonster);
                    }
                    // Random.Range(0,100) returns an integer from 0 to 99, so a criptRate of 25
                    // crits on 25 of the 100 values. A crit applies the flat 100000 amount instead
                    // of the arrow's own damage.
                    if (Random.Range(0,100) < data.criptRate)
                    {
                        rootMonster.OnHurt(100000);
                    }
                    else
                    {
                        rootMonster.OnHurt(this);
                    }
                   
                }

                if (hurtVfx)
                {
                    // The hit effect spawns halfway between the arrow and the collider it touched.
                    Instantiate(hurtVfx, (transform.position + other.transform.position) * 0.5f, Quaternion.identity);
                }             
                
            }

            if (other.gameObject.layer == 11)
            {
                // The arrow freezes in place and follows the hit object from then on.
                hasAttacked = true;
                rig.isKinematic = true;
                transform.parent = other.transform;
            }

            // 移除拖尾
            Destroy(GetComponent<TrailRenderer>());
        }
        
    }

    /// <summary>
    /// Only acts once the pierces are used up. It either sticks the arrow into the monster or
    /// knocks it away.
    /// </summary>
    public virtual void SetArrowRig(Monster mon) {
        
        if (data.crossNum <= 0)
        {    
            bool stuckInMonster = true;
            //大于20关之后有概率向下穿刺，掉落到地面
            if (GameManager.Instance().curWave>20)
            {
                // Values 71 to 99 pass this check, a 29 in 100 chance to drop off. The check only
                // applies after wave 20.
                if (Random.Range(0,100)>70)
                {
                    stuckInMonster = false;
                }
                //如果该怪物带有盾牌且盾牌未破，那么箭矢会掉落
                if (mon.shield && !mon.shield.isBreak)
                {
                    stuckInMonster = false;
                }
            }
            if (stuckInMonster)
            {
                transform.parent = mon.transform;
                //向后偏移
                if (transform.position.x - mon.transform.position.x < -0.3f)
                {
                    // If the arrow is more than 0.3 to the left of the monster's centre, it is
                    // shifted one unit along the parent's local x axis.
                    transform.localPosition += Vector3.right * 1f;
                }
                //移动位置向后
                Vector3 posTemp = transform.position;
                // The world z is forced to 0.1, whatever depth the arrow hit at.
                posTemp.z = 0.1f;
                transform.position = posTemp;
                //旋转角度
                transform.localEulerAngles += (Vector3.right * Random.Range(-25, 25));
                //把速度归为0
                rig.isKinematic = true;
            }
            else {
                // The push points backward at 1.05 to 1.1 times the facing, plus a random vertical
                // part from -0.2 to 0.4. It is scaled by the current speed, so faster arrows
                // rebound harder, and the spin adds a tumble.
                Vector3 dir = -transform.forward * Random.Range(1.05f,1.1f) + Vector3.up* Random.Range(-0.2f,0.4f);
                 rig.AddForce(dir* rig.velocity.magnitude,ForceMode.Impulse);
                rig.angularVelocity = Vector3.forward* Random.Range(-50,50);
            }      


            
        }
    }

    public override void OnCollisionEvent(Collision collision)
    {
        if (hasAttacked == false)
        {
            if (collision.gameObject.layer == 10)
            {
                if (collision.gameObject.GetComponentInParent<Monster>().HP > 0)
                {
                    // Unlike the trigger path, this path never crits and never calls SetArrowRig.
                    data.crossNum--;
                    if (data.crossNum <= 0)
                    {
                        hasAttacked = true;

                    }
                    else
                    {
                        // While pierces remain, velocity is reset to full speed along the facing,
                        // undoing the slowdown from the collision response.
                        rig.velocity = rig.transform.forward * data.speed;
                    }
                    collision.gameObject.GetComponentInParent<Monster>().OnHurt(this);
                }              

            }
            if (collision.gameObject.layer == 11)
            {
                hasAttacked = true;
                rig.isKinematic = true;
                transform.parent = collision.transform;
                // Pushes the arrow 0.2 along its facing, so it sits deeper in the object it hit.
                transform.localPosition += transform.forward * 0.2f;
            }
        }
    }
}
