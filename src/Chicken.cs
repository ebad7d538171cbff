/*
 * Moves a chicken toward a random point near ScenceManager.checkenT, choosing a new point on a
 * timer, and gives it a timed state in which monsters skip it.
 */
using UnityEngine;

//小鸡：在地面上走来走去，怪物要抓走它们
public class Chicken : MonoBehaviour
{
    public const float range = 1.25f;//离地面中心最远的距离
    public float speed = 0.5f;
    public float moveInterval = 3f;
    Vector3 target;
    float nextMoveTime;
    float armoEndTime = -1f;

    void Start()
    {
        target = transform.position;
    }

    void Update()
    {
        // checkenFre makes it pick a new spot more often, checkenSpeed makes it walk faster.
        if (Time.time >= nextMoveTime)
        {
            target = ScenceManager.Instance().checkenT.position + Vector3.right * Random.Range(-range, range);
            // checkenFre 1 halves the wait: 3 / (1 + 1) = 1.5 s.
            nextMoveTime = Time.time + moveInterval / (1 + GameManager.Instance().checkenFre);
        }
        Vector3 dir = target - transform.position;
        float step = (speed + GameManager.Instance().checkenSpeed) * Time.deltaTime;
        // Snaps to the target when it is within one step, so the chicken never overshoots.
        transform.position = dir.magnitude <= step ? target : transform.position + dir.normalized * step;
    }

    //无敌几秒，怪物抓不走
    public void Armo()
    {
        armoEndTime = Time.time + 5f;
    }

    public bool IsArmo()
    {
        return Time.time < armoEndTime;
    }
}
