//技能配置，一行 skillDefData
[System.Serializable]
public class SkillData
{
    public int ID;
    public string content;
    public int cost;
    public int unLock;
    public int lowWave;
    public int highWave;
    public int rate0;
    public int rate1;
    public int rate2;
    public int rate3;

    public SkillData()
    {
    }

    public SkillData(SkillData other)
    {
        foreach (var field in typeof(SkillData).GetFields())
        {
            field.SetValue(this, field.GetValue(other));
        }
    }

    /// <summary>
    /// usedNum is how often the skill was bought this run; each earlier buy adds the table cost once more.
    /// </summary>
    public void InitDataByWave(int usedNum)
    {
        cost = cost * (usedNum + 1);
    }
}
