/*
 * Carries the cat id and its return time as a string, which the adventure window parses with
 * MapTimeManager.TIME_FORMAT.
 */
using UnityEngine;

public class ToStartAdventureWindowPara : WindowParameter
{
    public int CatID;
    public string ReturnDate;

    public ToStartAdventureWindowPara(int catID, string returnDate)
    {
        CatID = catID;
        ReturnDate = returnDate;
    }
}
