/*
 * ServerData-derived continue data: a continue count, turn and time recovery values, and lists of
 * obj_kind/obj_id/obj_value triples in UserObj.
 */
using System.Collections.Generic;

public class PuzzleContinue : ServerData {
    public List<UserObj> user_obj { get; set; }
    public int continue_count { get; set; }
    public int recovery_turn_value { get; set; }
    public int recovery_time_value { get; set; }
    public ContinueObject continue_object { get; set; }

    public class UserObj {
        public int obj_kind { get; set; }
        public int obj_id { get; set; }
        public int obj_value { get; set; }
    }
    /// <summary>
    /// Nested entry that carries its own recovery values and UserObj list alongside the top-level
    /// ones.
    /// </summary>
    public class ContinueObject {
        public int id { get; set; }
        public int number { get; set; }
        public int recovery_turn_value { get; set; }
        public int recovery_time_value { get; set; }
        public List<UserObj> obj { get; set; }
    }

    public PuzzleContinue() {
    }
}
