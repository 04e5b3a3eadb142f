/// <summary>
/// Buttons of TextWindow and TextAndPictWindow: 0 one OK button, 1 yes and no (ToTextWindowPara.Type holds
/// the number). ButtonYesNo and TwoButtonYesNo are other names for ButtonYesAndNo.
/// </summary>
public enum TextWindowType
{
    ButtonOK = 0,
    ButtonYesAndNo = 1,
    ButtonYesNo = 1,
    TwoButtonYesNo = 1,
}
