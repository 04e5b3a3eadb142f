/*
 * ServerData-derived holder with a title, a comment, a character flag and an ObjData reward list.
 */
using System.Collections.Generic;

public class VipTicketUseData : ServerData {
    public string title { get; set; }
    public string comment { get; set; }
    public bool is_character { get; set; }
    public List<ObjData> reward_list { get; set; }

    public VipTicketUseData() {
    }
}
