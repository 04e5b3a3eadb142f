/*
 * Carries a title, comment, an is_character flag and an ObjData reward list.
 */
using System.Collections.Generic;

public class StoryFinishData : ServerData
{
    public StoryFinishData()
    {
    }

    public string title
    {
        get; set;
    }

    public string comment
    {
        get; set;
    }

    public bool is_character
    {
        get; set;
    }

    public List<ObjData> reward_list
    {
        get; set;
    }

}
