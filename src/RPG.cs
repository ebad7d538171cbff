/*
 * Rocket that faces along its velocity and explodes once on its first trigger or collision of any
 * kind. The blast hurts every monster within data.range and pushes only the killed ones outward.
 * It plays bombVfx if one is set and destroys itself, and it also destroys itself after falling
 * below y -5 or passing x 10.
 */
using UnityEngine;

public class RPG : Bullet
{
    private float lifeTime = 0;
    private bool hasBombed = false;
    
    private LayerMask mask = 1 << 10;
    public override void FlashInUpdate()
    {
        if (!rig.isKinematic && rig.velocity != Vector3.zero)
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
        DoBomb();

    }
    public override void OnCollisionEvent(Collision collision)
    {
        
        DoBomb();
    }
    void DoBomb()
    {
        // hasBombed stops a second contact in the same frame from exploding again.
        if(hasBombed == false) {
            Collider[] monsters = Physics.OverlapSphere(this.transform.position, data.range, mask);
            foreach (Collider monster in monsters)
            {
                Monster mon = monster.gameObject.GetComponentInParent<Monster>();
                mon.OnHurt(this);
                if (mon.HP <= 0)
                {
                    mon.rig.isKinematic = false;
                    // The push is range minus distance, times 20 to 19 + level, capped at 300.
                    Vector3 forceDir = (mon.transform.position - this.transform.position);
                    forceDir.z = 0;
                    forceDir = forceDir.normalized * (data.range - forceDir.magnitude);
                    Vector3 force = forceDir * UnityEngine.Random.Range(20, 20 + this.level);
                    if (force.magnitude > 300)
                    {
                        force = force.normalized * 300;
                    }
                    mon.rig.AddForce(force , ForceMode.Acceleration);
                }
            }
            hasBombed = true;
            ShowVFX();
            Destroy(this.gameObject);
        }
        
    }
    private void ShowVFX()
    {
        if (bombVfx)
        {
            GameObject.Instantiate(bombVfx, this.transform.position, Quaternion.identity);
        }
    }
}
