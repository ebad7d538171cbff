using UnityEngine;

//怪物的盾牌，被击中一次后破碎
public class Shield : MonoBehaviour
{
    public bool isBreak;
}
