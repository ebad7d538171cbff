/*
 * Thrown projectile that, on touching a live monster, spends one crossing and damages every
 * monster within data.range. It then either drops away when crossings run out, or flies back to
 * its owner and is relaunched toward where it hit. The hit handlers share the hasAttacked gate
 * with DoAttackMonster, and GoBackE needs an owner set through SetOwnerAndFlyTime. It destroys
 * itself after falling below y -5 or passing x 10.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Dun : Bullet
{
    
    private LayerMask mask = 1 << 10;
    private bool hasAttacked = false;
    public override void FlashInUpdate()
    {
        
        if (rig.position.y < -5 || rig.position.x > 10)
        {
            Destroy(this.gameObject);
        }
        
    }
    public override void OnTriggerEvent(Collider other)
    {
        if (hasAttacked == false)
        {
            if (other.gameObject.layer == 10)
            {
                if (other.gameObject.GetComponentInParent<Monster>().HP > 0)
                {
                    data.crossNum--;
                    DoAttackMonster();
                }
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
                    data.crossNum--;
                    DoAttackMonster();
                }
            }

        }

    }

    private void DoAttackMonster()
    {
        Collider[] monsters = Physics.OverlapSphere(this.transform.position, data.range, mask);
        foreach (Collider monster in monsters)
        {
            Monster mon = monster.gameObject.GetComponentInParent<Monster>();

            // Percent crit roll over 0 to 99; on success the monster takes a flat 100000.
            if (UnityEngine.Random.Range(0, 100) < data.criptRate)
            {
                mon.OnHurt(100000);
            }
            else
            {
                mon.OnHurt(this);
            }

            if (mon.HP <= 0)
            {
                mon.rig.isKinematic = false;
                Vector3 forceDir = (mon.transform.position - this.transform.position);
                forceDir.z = 0;
                forceDir = forceDir.normalized * (data.range - forceDir.magnitude);
                Vector3 force = forceDir * UnityEngine.Random.Range(20, 20 + this.level);
                if (force.magnitude > 300)
                {
                    force = force.normalized * 300;
                }

                mon.rig.AddForce(force, ForceMode.Acceleration);
                
                
                if (hurtVfx)
                {
                    // The hit effect appears halfway between the projectile and the killed
                    // monster.
                    GameObject.Instantiate(hurtVfx, (this.transform.position+mon.transform.position) * 0.5f, Quaternion.identity);
                }

            }
        }
        
        if (data.crossNum <= 0)
        {
            hasAttacked = true;
            rig.isKinematic = false;
            // With crossings spent, it stops reacting and drifts off under physics with a random
            // x-y speed below 1 unit per second.
            Vector3 dir = Random.insideUnitSphere;
            dir.z = 0;
            rig.velocity = dir;
        }
        else
        {
            StartCoroutine(GoBackE());
        }
    }

    IEnumerator GoBackE()
    {
        // With the collider off and the body kinematic, the return flight ignores monsters and
        // physics.
        boxCollider.enabled = false;
        rig.isKinematic = true;

        // level/10 is integer division: levels 0 to 9 give no offset, and level 25 gives up to
        // ±0.2. The 1.5 cap binds only from level 160.
        float rndHeight = Random.Range(-0.1f, 0.1f) * (level/10);
        if (rndHeight > 1.5f)
        {
            rndHeight = 1.5f;
        }
        // The launch target is the hit point, shifted up or down by that offset.
        Vector3 oriPos = this.transform.position+ Vector3.up * rndHeight;

        Vector3 targetPos = owner.transform.position;
        
        // The time allowed to fly back: distance over (speed + 2). For 6 units at speed 4 it
        // is 1 s. The loop also ends within 0.5 units.
        float backTime = (this.transform.position - targetPos).magnitude / (data.speed + 2);

        float refTime = Time.time;
        while (true)
        {
            Vector3 dir = targetPos - this.transform.position;
            this.transform.position += dir.normalized * (data.speed  + 2)*  Time.deltaTime;
            if (Time.time - refTime > backTime || dir.magnitude < 0.5f)
            {
                break;
            }
            yield return null;
        }
        
        
        boxCollider.enabled = true;
        rig.isKinematic = false;
        
        
        Vector3 goBackDir = oriPos - this.transform.position;
        
        float t = goBackDir.magnitude / data.speed;
        // With t = distance / speed, an upward start of 4.9·t brings a body falling at 9.8 per
        // second squared back to its start height after t seconds; for 6 units at speed 4, t is
        // 1.5 and v0y is 7.35.
        float v0y = 4.9f * t;

        Vector3 v0 = goBackDir.normalized * data.speed + Vector3.up * v0y;
        v0.z = 0;
        rig.velocity = v0;
    }
    private void ShowVFX()
    {
        
    }
}
