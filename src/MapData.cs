//关卡配置，一行 mapDefData：怪物的血量、每波增加的血量、速度和击杀金币
[System.Serializable]
public class MapData
{
    public int ID;
    public int hp;
    /// <summary>
    /// Added once per wave: Monster HP is hp + hpRate × wave.
    /// </summary>
    public float hpRate;
    public float speed;
    public int coin;
}
