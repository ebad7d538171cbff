/*
 * Piercing knife that faces along its velocity and loses one crossing per live monster it hits.
 * After a kill it either keeps flying, or it sticks into or glances off the monster. Triggers and
 * collisions are handled separately but share hasAttacked and data.crossNum. It is destroyed after
 * falling below y -5 or passing x 10, or 3 s after sticking in a monster.
 */
using UnityEngine;

public class FlyKnife : Bullet
{
    public bool hasAttacked = false;

    void Start()
    {
    }

    public override void FlashInUpdate()
    {
        // Only a moving physical body gives a direction; a kinematic or still knife keeps its last
        // facing.
        if (rig.isKinematic == false && rig.velocity != Vector3.zero)
        {
            transform.forward = rig.velocity.normalized;
        }
        if (rig.position.y < -5 || rig.position.x > 10)
        {
            Destroy(this.gameObject);
        }
    }

    public override void OnTriggerEvent(Collider other)
    {
        // Once it has stuck or crossNum reaches 0, triggers are ignored.
        if(hasAttacked == false && data.crossNum > 0)
        {
            if (other.gameObject.layer == 10)
            {
                Monster monster = other.gameObject.GetComponentInParent<Monster>();
                if (monster.HP > 0)
                {
                    data.crossNum--;

                    // Percent crit over 0 to 99, dealing a flat 100000.
                    if (Random.Range(0, 100) < data.criptRate)
                    {
                        monster.OnHurt(100000);
                    }
                    else
                    {
                        monster.OnHurt(this);
                    }
                    
                    // It stops when crossings reach 0 or the monster survived; a kill with
                    // crossings left lets it fly on.
                    if (data.crossNum == 0 || other.gameObject.GetComponentInParent<Monster>().HP > 0)
                    {
                        SetArrowRig(other.gameObject.GetComponentInParent<Monster>());
                        hasAttacked = true;
                    }

                    // The hit effect shows only while crossings remain, e.g. on the first kill of
                    // a knife with crossNum 2.
                    if (data.crossNum > 0)
                    {
                        if (hurtVfx)
                        {
                            GameObject.Instantiate(hurtVfx, other.transform.position, Quaternion.identity);
                        }
                    }
                }
                
            }

            // Layer 11 pins the knife in place as a child of what it hit.
            if (other.gameObject.layer == 11)
            {
                hasAttacked = true;
                rig.isKinematic = true;
                this.transform.parent = other.transform;
            }

            // Any accepted contact removes the trail.
            Destroy(this.GetComponent<TrailRenderer>());
        }
            
    }

    void SetArrowRig(Monster mon)
    {

        bool canSetActor = true;
        // After wave 20, the values 71 to 99 out of 0 to 99, so 29 in 100, make it glance off
        // instead of sticking; isQiqiu monsters never hold it.
        if (GameManager.Instance().curWave > 20)
        {
            if (Random.Range(0, 100) > 70)
            {
                canSetActor = false;
            }
        }
        
        if (mon.isQiqiu)
            canSetActor = false;
        
        if (canSetActor)
        {
            this.transform.parent = mon.transform;
            Vector3 pos = this.transform.position;
            // Setting z to 0.1 puts the knife at a fixed depth on the monster.
            pos.z = 0.1f;
            this.transform.position = pos;
            rig.isKinematic = true;
            rig.velocity = Vector3.zero;
            DoDestroyDelay();
        }
        else
        {
            // Deflecting takes away its speed along its facing and a little more, so it glances
            // back slowly, tilted up or down at random and spinning, and falls.
            Vector3 dir = -transform.forward * Random.Range(1.05f, 1.1f) + Vector3.up * Random.Range(-0.2f ,0.4f);
            rig.AddForce(dir * rig.velocity.magnitude,ForceMode.VelocityChange);
            rig.angularVelocity = Vector3.forward * UnityEngine.Random.Range(-50,50);

        }
    }
    
    public override void OnCollisionEvent(Collision collision)
    {
        
        if (hasAttacked == false)
        {
            if (collision.gameObject.layer == 10)
            {
                // Collision hits always spend a crossing and use plain damage, with no crit roll
                // or HP check.
                data.crossNum--;
                collision.gameObject.GetComponentInParent<Monster>().OnHurt(this);
                if (data.crossNum == 0 || collision.gameObject.GetComponentInParent<Monster>().HP > 0)
                {
                    hasAttacked = true;
                }
                else
                {
                    // After a kill with crossings left, the knife is sent on along its facing at
                    // full speed again.
                    rig.velocity = rig.transform.forward * data.speed;
                }
            }

            if (collision.gameObject.layer == 11)
            {
                hasAttacked = true;
                rig.isKinematic = true;
                this.transform.parent = collision.transform;
                // Pushes it 0.2 further along its facing, into the surface.
                this.transform.localPosition += this.transform.forward * 0.2f;
            }
        }
    }

    public void DoDestroyDelay()
    {
        Destroy(this.gameObject, 3);
    }
    
    
}
