/*
 * Spinning thrown blade that flies for flyTime seconds, then hovers and circles while a coroutine
 * hurts nearby monsters in ticks for stayTime seconds before handing it back to physics.
 * FlashInUpdate moves and spins it, starts DoBomb once, and alternates two sprites each frame.
 * DoBomb can set stopFrame to hold a different sprite pose for a few frames.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Feilun : Bullet
{
    public Transform oriSprite;
    public Transform spriteA;
    public Transform spriteB;
    
    private float offsetV;

    private float stayTime = 2;
    
    private LayerMask mask = 1 << 10;
    private float lifeTime = 0;

    private int n;
    public bool hasBombed;
    private int stopFrame;
    
    /// <summary>
    /// Start is redeclared here and calls base.Start to keep the tail effect, then picks the
    /// circling rate.
    /// </summary>
    public void Start()
    {
        base.Start();
        offsetV = Random.Range(-5f, 5f);

    }

    WaitForSeconds interval = new WaitForSeconds(0.2f);
    public override void FlashInUpdate()
    {
        lifeTime += Time.deltaTime;
        if (lifeTime < flyTime)
        {
            transform.localEulerAngles = new Vector3(Time.time * 600, -90, 0);
        }
        else
        {
            // A point on the unit circle at angle offsetV times time, so the blade circles at
            // offsetV rad/s; with stayTime 2 the step is scaled by 1.2.
            Vector3 d0 = new Vector3(Mathf.Sin(Time.time * offsetV + offsetV), Mathf.Cos(Time.time * offsetV + offsetV))* Time.deltaTime;

            Vector3 rndD = UnityEngine.Random.insideUnitSphere * 1.5f * Time.deltaTime;
            rndD.z = 0;
            transform.localPosition += rndD + d0 * (stayTime * 0.1f + 1);
        }
        
        if (hasBombed == false && lifeTime >= flyTime)
        {
            rig.isKinematic = true;
            hasBombed = true;
            
            StartCoroutine(DoBomb());
            
            // A random z nudge of up to 0.1 when hovering starts.
            transform.localPosition += Random.Range(0f, 0.1f) * Vector3.forward;
        }
        
       
        
        
        
        // While stopFrame counts down, oriSprite is turned aside and both flicker sprites face
        // front.
        if (stopFrame > 0)
        {
            oriSprite.localEulerAngles = Vector3.up * -90;
            spriteA.localEulerAngles =Vector3.zero;
            spriteB.localEulerAngles = Vector3.zero;
            stopFrame--;
        }
        else
        {
            n++;
            
            oriSprite.localEulerAngles = Vector3.zero;
            if (n % 2 == 0)
            {
                spriteA.localEulerAngles = Vector3.zero;
                spriteB.localEulerAngles = Vector3.up * -90;
            }
            else
            {
                spriteB.localEulerAngles = Vector3.zero;
                spriteA.localEulerAngles = Vector3.up * -90;
            }

        }
        
    }

    IEnumerator DoBomb()
    {
        
        GetComponent<TrailRenderer>().enabled = false;
        
        rig.velocity = Vector3.zero;
        yield return interval;

        
        float refTime = Time.time;
        while (true)
        {
            
            // Every 0.2 s it hits all monsters within 0.8, dead or alive, and pushes each in a
            // random x-y direction at 100 to 499.
            Collider[] monsters = Physics.OverlapSphere(this.transform.position, 0.8f, mask);
            foreach (Collider monster in monsters)
            {
                Monster mon = monster.gameObject.GetComponentInParent<Monster>();

                mon.OnHurt(this);
                Vector3 forceDir = UnityEngine.Random.insideUnitSphere;
                forceDir.z = 0;
                mon.rig.AddForce(forceDir * UnityEngine.Random.Range(100, 500), ForceMode.Acceleration);
                
                if (hurtVfx)
                {
                    GameObject.Instantiate(hurtVfx, (this.transform.position+mon.transform.position) * 0.5f, Quaternion.identity);
                }
            }

            // The time check comes after the hit, so with stayTime 2 the loop runs about eleven
            // ticks.
            if (Time.time - refTime > stayTime)
            {
                break;
            }

            if (UnityEngine.Random.Range(0f, 1f) < 0.3f)
            {
                // 30% of ticks freeze the flicker for 1 to 3 frames.
                stopFrame = UnityEngine.Random.Range(1, 4);
            }
            yield return interval;
        }
        
        
        GetComponent<TrailRenderer>().enabled = true;
        rig.isKinematic = false;
    }

    
    private void ShowVFX()
    {
        
    }
}
