/*
 * Support skill that targets data.Param2 random board positions, plays a selection effect on them
 * and changes their layer. The bomb kind for each item comes from GetItemData, driven by
 * data.Param1.
 */
using UnityEngine;

public class SupSkillBombDeploy : SupSkillItemDeploy {              
    
    public SupSkillBombDeploy(PuzzlePanel puzzlePanel, SupportSkillData data) 
        : base(puzzlePanel, data) {
    }

    protected override void Phase_Prepare() {
        int count = data.Param2;
        targetIndexs = GetRandomIndexInTheBoard(count);
       
        PlaySelectEffect(targetIndexs);
        ChangePieceLayer(false, targetIndexs);
    }

    protected override PieceData GetItemData(PieceColor pc) {
        PieceData data = null;

        int type = this.data.Param1;
        // Param1 0 means any kind. Range(1, 6) gives 1 to 5, and a 1 drawn here falls through to
        // the next line.
        if (type == 0) type = UnityEngine.Random.Range(1, 6);
        // Param1 1 means a line bomb, 2 or 3. Example: Param1 0 draws 1, then 3, giving
        // Bomb_Border.
        if (type == 1) type = UnityEngine.Random.Range(2, 4);

        switch(type) {
        case 2: 
            data = new PieceData(PieceType.Bomb_Stripe, pc);
            break;
        case 3:
            data = new PieceData(PieceType.Bomb_Border, pc);
            break;
        case 4:
            data = new PieceData(PieceType.Bomb_Wrapping, pc, 2);
            break;
        case 5:
            data = new PieceData(PieceType.Bomb_Color, pc);
            break;
        }

        // Any other value, such as 6 or a negative number, leaves data null; the value is logged
        // and null is returned.
        if (data == null) Debug.LogError("SupSkillBombDeploy not support Param1 == " + this.data.Param1);
        return data;
    }
}
