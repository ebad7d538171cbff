/*
 * A Bullet type that adds nothing but an empty Start.
 */
using UnityEngine;

public class LaserBall : Bullet
{
    void Start()
    {
    }
}
