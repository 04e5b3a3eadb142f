/*
 * Holds one enemy's stats, display asset paths and skill, and nests the serializable skill record.
 * Unset fields keep defaults such as level 1, attack turn 3 and ATK 350. GetCopy returns what the
 * Cloneable base's Clone<EnemyData>() produces.
 */
using System;
using UnityEngine;

public class EnemyData : Cloneable
{
    public int EnemyID;
    public int SkillID;

    public string Name;
    public int Level = 1;
    public int HP;
    public int AttackTurn = 3;
    public int ATK = 350;
    public int EnemyPos;
    public string HeadSpritePath = @"Sprites\enemy1_icon";
    public string SpritePath = @"Sprites\enemy1";
    public string SpineDataPath = "SpineData_Pirate01";

    public bool IsBoss = false;

    public EnemySkillData SkillData;

    public EnemyData() { }

    public EnemyData GetCopy()
    {
        return this.Clone<EnemyData>();
    }

}


[System.Serializable]
public class EnemySkillData
{
    public int ID;
    public string Name = "敵のお邪魔攻撃";

    public EnemySkillType Type;

    public int FirstAttack = 1;
    public int LaunchFirst = 0;
    public int LaunchInterval = 2;

    public int Param1;
    public int Param2;
    public int Param3;
    public int Param4;
    public EnemySkillData()
    {

    }

    /// <summary>
    /// Sets every field except LaunchFirst, which keeps its default of 0.
    /// </summary>
    public EnemySkillData(int ID,
        string name,
        EnemySkillType Type,
        int FirstAttack,
        int LaunchInterval,
        int Param1,
        int Param2,
        int Param3,
        int Param4)
    {
        Name = name;
        this.ID = ID;
        this.Type = Type;
        this.FirstAttack = FirstAttack;
        this.LaunchInterval = LaunchInterval;

        this.Param1 = Param1;
        this.Param2 = Param2;
        this.Param3 = Param3;
        this.Param4 = Param4;
    }


}
