/*
 * Explosive arrow that blows up once on touching a live monster, hurting and flinging every
 * monster inside data.range, and that only plays its effect and vanishes on touching layer 11.
 * Trigger and collision contacts run the same checks, both gated by the inherited hasAttacked
 * flag. DoBomb guards itself with hasBombed so the blast can happen only once.
 */
using UnityEngine;

public class ArrowBomb : Arrow
{
    
    /// <summary>
    /// Only bit 10 is set, so overlap queries see only colliders on layer 10, the layer the contact
    /// handlers expect to have a Monster parent.
    /// </summary>
    private LayerMask mask = 1 << 10;
    private bool hasBombed = false;
    private void Start()
    {
    }
    public override void OnTriggerEvent(Collider other)
    {
        if (hasAttacked == false)
        {
            if (other.gameObject.layer == 10)
            {
                // A dead monster still on the layer does not set the arrow off.
                if (other.gameObject.GetComponentInParent<Monster>().HP > 0)
                {
                    DoBomb();
                }
            }

            if (other.gameObject.layer == 11)
            {
                SetVfxAndDestroy();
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
                    DoBomb();
                }
            }

            if (collision.gameObject.layer == 11)
            {
                SetVfxAndDestroy();
            }

        }
    }

    /// <summary>
    /// Marks the arrow as spent so later contacts are ignored, spawns the blast effect if one is
    /// assigned, and removes the object 0.1 s later.
    /// </summary>
    void SetVfxAndDestroy()
    {
        hasAttacked = true;

        if (bombVfx)
        {
            GameObject.Instantiate(bombVfx, this.transform.position, Quaternion.identity);
        }
        
        
        GameObject.Destroy(this.gameObject,0.1f);
    }
    void DoBomb()
    {
        if(hasBombed == false) {
            Collider[] monsters = Physics.OverlapSphere(this.transform.position, data.range, mask);
            foreach (Collider monster in monsters)
            {
                Monster mon = monster.gameObject.GetComponentInParent<Monster>();

                // Random.Range(0, 100) yields 0 to 99, so criptRate acts as a percent chance: with
                // 25, a quarter of hits deal a flat 100000 instead of the arrow's own damage.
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
                    // The push shrinks with distance: with range 3, a monster 1 unit away gets
                    // length 2, times a random int from 20 to 19 + level, so at most 48 at level
                    // 5; anything over 300 is cut to 300.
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
            SetVfxAndDestroy();
            // The collider goes off so nothing else reaches the arrow while it waits to be
            // destroyed.
            boxCollider.enabled = false;
            GameObject.Destroy(this.gameObject, 0.5f);
        }
        
    }
}
