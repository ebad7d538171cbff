/*
 * Spawns test objects from the inspector: setting test spawns num copies of testVfx or spriteObj,
 * then clears the flag, so each tick spawns a single batch.
 */
using UnityEngine;

public class TestParticle : MonoBehaviour
{
    public GameObject testVfx;
    public GameObject spriteObj;
    public int num = 50;
    public bool test;
    public bool testParticle = true;

    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        if (test)
        {
            test = false;
            for (int i = 0; i < num; i++)
            {
                var pos = Random.insideUnitSphere * 4;
                pos.y += 3;
                // Points fall within radius 4 of (0, 3) and are flattened to z = 0. Sprite copies
                // are destroyed after 0.5 seconds, while vfx copies are left in place.
                pos.z = 0;
                if (testParticle)
                {
                    Instantiate(testVfx, pos, Quaternion.identity);
                }
                else
                {
                    Destroy(Instantiate(spriteObj, pos, Quaternion.identity), 0.5f);
                }
            }
        }
    }
}
