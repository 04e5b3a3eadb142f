/*
 * Serializable record of a level, its needed experience and a description.
 */
using UnityEngine;

[System.Serializable]
public class CharacterLevelData
{
    public string Description = "キャラクター レベルアプ データ";
    public int Level;
    public int NeedExp;
}
