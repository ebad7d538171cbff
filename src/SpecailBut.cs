using UnityEngine;

//技能按钮的UI类
public class SpecailBut : MonoBehaviour
{
    /// <summary>
    /// The skill becomes usable once energy reaches this amount.
    /// </summary>
    public int needEnergy = 100;//需要多少能量满了之后技能可用
    public bool canActive;//技能能否释放
    public UISprite cdMask;
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
