/*
 * Spawns the water effect, unrotated, at any layer-10 collider that enters this trigger.
 */
using UnityEngine;

public class WaterPlane : MonoBehaviour
{
    public Transform waterVfx;

    void Start()
    {
        
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.layer == 10)
        {
            Vector3 pos = other.transform.position;
            Instantiate(waterVfx,pos,Quaternion.identity);
        }
    }
}
