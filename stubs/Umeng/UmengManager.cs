// Stand-in for the Umeng analytics SDK's wrapper: each event is written to the log.
using UnityEngine;

public class UmengManager : MonoBehaviour
{
    static UmengManager instance;

    public static UmengManager Instance()
    {
        return instance;
    }

    void Awake()
    {
        if (instance == null)
            instance = this;
    }

    public void WaveEvent(int wave)
    {
        Debug.Log("umeng WaveEvent " + wave);
    }

    public void AddSkillADEvent()
    {
        Debug.Log("umeng AddSkillADEvent");
    }

    public void StarLevel(string level)
    {
        Debug.Log("umeng StarLevel " + level);
    }
}
