/*
 * Explodes once, either when flyTime passes or on its first trigger or collision with anything,
 * hurting every monster within data.range, pushing each one outward and then destroying itself.
 * DoBomb holds the hasBombed guard, so the timed path and the contact path cannot both fire.
 */
using UnityEngine;

/// <summary>
/// Mine that rolls at 500 degrees per second and, once flyTime passes, freezes its body and goes off.
/// </summary>
public class FreezeMine : Bullet
{
    
    private LayerMask mask = 1 << 10;
    private float lifeTime = 0;
    private float offset = 0;
    
    private bool hasBombed = false;
    public override void FlashInUpdate()
    {
        lifeTime  += Time.deltaTime;
        offset += Time.deltaTime * -500;
        transform.localEulerAngles = new Vector3(offset, -90, 0);
        
        if (rig.position.y < -5 || rig.position.x > 10)
        {
            Destroy(this.gameObject);
        }
        if (hasBombed == false && lifeTime >= flyTime)
        {
            rig.isKinematic = true;
            DoBomb();
            hasBombed = true;
        }
        
    }
    
    
    /// <summary>
    /// There is no layer check, so any contact sets it off.
    /// </summary>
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
        if(hasBombed == false) {
            Collider[] monsters = Physics.OverlapSphere(this.transform.position, data.range, mask);
            foreach (Collider monster in monsters)
            {
                Monster mon = monster.gameObject.GetComponentInParent<Monster>();
                mon.OnHurt(this);
                // Every monster hit is made physical and pushed, killed or not, harder the nearer
                // it is, with the push capped at 300.
                mon.rig.isKinematic = false;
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
            hasBombed = true;
            ShowVFX();
            Destroy(this.gameObject);
        }
        
    }
    private void ShowVFX()
    {
        
    }
}
