using DG.Tweening;
using UnityEngine;

public class Biao : Arrow
{
    public Transform spriteA;
    public Transform spriteB;

    public Transform biaoT;
    private float refTime;

    public float rotSpeed = 3000f;
    
    private int n;

    
    
    /// <summary>
    /// Each frame, n's parity chooses which sprite sits at 0 and which is turned -90 about y.
    /// </summary>
    public override void FlashInUpdate()
    {
        refTime = Time.time;
        n++;
        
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
    
    
    
    /// <summary>
    /// The arrow becomes physical only once crossings run out. About 20% of the time it then
    /// loses its speed along its facing and a little more, glancing back slowly with a random spin.
    /// </summary>
    public override void SetArrowRig(Monster mon)
    {
        if (data.crossNum <= 0)
        {
            rig.isKinematic = false;
            if(UnityEngine.Random.Range(0f,1f) > 0.8f)
            {
                Vector3 dir = -transform.forward * Random.Range(1.05f, 1.1f) + Vector3.up * Random.Range(-0.2f ,0.4f);
                rig.AddForce(dir * rig.velocity.magnitude,ForceMode.VelocityChange);
                rig.angularVelocity = Vector3.forward * UnityEngine.Random.Range(-50,50);
            }
            
        }
    }
}
