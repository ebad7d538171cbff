/*
 * Thrown bomb that spins while flying for flyTime seconds, then hovers with a small jitter and
 * runs a timed blast. FlashInUpdate tracks its lifetime and starts the DoBomb coroutine once.
 * DoBomb flashes the sprites, spreads six sub-bombs outward, then hurts monsters at the centre and
 * at each sub-bomb before spawning effects and destroying the object.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Baolei : Bullet
{
    public GameObject oriSprite;
    public GameObject activeSprite;
    public List<GameObject> subBomb;
    private LayerMask mask = 1 << 10;
    /// <summary>
    /// One cached 0.1 s wait, reused for every pause in DoBomb.
    /// </summary>
    WaitForSeconds interval = new WaitForSeconds(0.1f);
    private float lifeTime = 0;
    public bool hasBombed;
    
    public override void FlashInUpdate()
    
    {
        lifeTime += Time.deltaTime;
        if (lifeTime < flyTime)
        {
            transform.localEulerAngles = new Vector3(Time.time * 600, 90, 0);
        }
        else
        {
            // After flyTime the bomb shakes in the x-y plane by up to 3 units per second of frame
            // time.
            Vector3 pos = UnityEngine.Random.insideUnitSphere * 3.0f *Time.deltaTime;
            pos.z = 0;
            transform.localPosition += pos;
        }
        
        if (hasBombed == false && lifeTime >= flyTime)
        {
            rig.isKinematic = true;
            hasBombed = true;
            
            StartCoroutine(DoBomb());
        }
    }

    IEnumerator DoBomb()
    {
        GetComponent<TrailRenderer>().enabled = false;
        rig.velocity = Vector3.zero;
        yield return interval;
        oriSprite.SetActive(false);
        activeSprite.SetActive(true);
        yield return interval;
        oriSprite.SetActive(true);
        activeSprite.SetActive(false);
        yield return interval;
        float refTime = Time.time;
        while (true)
        {
            float useTime = Time.time - refTime;
            // There are six sub-bombs at steps of 1.047 rad, about 60 degrees, so subBomb needs at
            // least six entries.
            for (int i = 0; i < 6; i++)
            {
                float angle = i * 1.047f;
                Vector3 v0 = new Vector3(0,Mathf.Sin(angle),Mathf.Cos(angle));
                // Distance grows as 5 times useTime times range: with range 2, a sub-bomb sits 1
                // unit out at 0.1 s and 2 units out at 0.2 s, when the loop stops.
                subBomb[i].transform.localPosition = useTime * 5 * v0 * data.range;
            }

            if (useTime > 0.2f)
            {
                break;
            }
            yield return null;
        }
        yield return interval;
        // The centre hits everything within 0.8 with the bomb's own damage and throws killed
        // monsters in a random x-y direction with an acceleration of 100 to 499.
        Collider[] monsters = Physics.OverlapSphere(this.transform.position, 0.8f, mask);
        foreach (Collider monster in monsters)
        {
            Monster mon = monster.gameObject.GetComponentInParent<Monster>();

            mon.OnHurt(this);
            
            if (mon.HP <= 0)
            {
                mon.rig.isKinematic = false;
                Vector3 forceDir = UnityEngine.Random.insideUnitSphere;
                forceDir.z = 0;
                mon.rig.AddForce(forceDir * UnityEngine.Random.Range(100, 500), ForceMode.Acceleration);
            }
        }

        for (int i = 0; i < 6; i++)
        {
            Collider[] subMonsters = Physics.OverlapSphere(subBomb[i].transform.position, 0.5f, mask);
            foreach (Collider monster in subMonsters)
            {
                Monster mon = monster.gameObject.GetComponentInParent<Monster>();
                // Each sub-bomb deals a fifth of attack, e.g. 10 for attack 50; a monster inside
                // several spheres is hit once per sphere.
                mon.OnHurt(data.attack * 0.2f);
            }
        }
        ShowVFX();
        Destroy(this.gameObject);
    }
    
    void ShowVFX()
    {
        if (bombVfx)
        {
            GameObject.Instantiate(bombVfx, this.transform.position, Quaternion.identity);
        }
        
        if (hurtVfx)
        {
            
            for (int i = 0; i < 6; i++)
            {
                GameObject.Instantiate(hurtVfx, subBomb[i].transform.position, Quaternion.identity);
            }
        }


    }
}
