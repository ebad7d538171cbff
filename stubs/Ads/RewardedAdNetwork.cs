// Stand-in for the rewarded-ad network: an ad is reported as watched at once.
using System;
using UnityEngine;

public static class RewardedAdNetwork
{
    public static void Show(Action onRewarded)
    {
        Debug.Log("rewarded ad watched");
        onRewarded();
    }
}
