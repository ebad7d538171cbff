//武器配置，一行 weaponDefData，以及按等级和技能算出的当前数值
[System.Serializable]
public class WeaponData
{
    public int ID;
    public int level;
    public int baseAttack;
    public float attackRate;
    public int baseSpeed;
    public float speedRate;
    public float baseInterval;
    public float intervalRate;
    public int baseCrossNum;
    public float crossNumRate;
    public int baseShotNum;
    public float shotNumRate;
    public int baseRange;
    public float rangeRate;
    public float range;
    public float criptRate;
    public int baseCoin;
    public int coinRate0;
    public int coinRate1;
    public int coinRate2;
    public int coinRate3;

    public float attack;
    public float speed;
    public float attackInterval;
    public int crossNum;
    public int shotNum;

    public float addedAttack;
    public float subedInterval;

    public WeaponData()
    {
    }

    public WeaponData(WeaponData other)
    {
        foreach (var field in typeof(WeaponData).GetFields())
        {
            field.SetValue(this, field.GetValue(other));
        }
    }

    public void UpdateByLevel(int level)
    {
        this.level = level;
        attack = baseAttack + attackRate * level;
        speed = baseSpeed + speedRate / 100 * level;
        attackInterval = baseInterval / (1 + (intervalRate * level + subedInterval) / 100);
        crossNum = baseCrossNum + (int)(crossNumRate / 100 * level);
        shotNum = baseShotNum + (int)(shotNumRate / 100 * level);
    }
}
