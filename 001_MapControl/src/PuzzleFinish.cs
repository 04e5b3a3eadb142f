/*
 * ServerData-derived puzzle-finish data. It groups the score figures, one character's level and
 * experience before and after, the reward triples, and the next stage, each in its own nested
 * class.
 */
using System.Collections.Generic;

public class PuzzleFinish : ServerData {
    public int score { get; set; }
    public int bonus_score { get; set; }
    public int high_score { get; set; }
    public bool high_score_renew { get; set; }
    public Chara chara { get; set; }
    public List<Reward> reward { get; set; }
    public int open_story_id { get; set; }
    public NextStage next_stage { get; set; }
    public bool is_force_to_main { get; set; }

    /// <summary>
    /// Holds both the before values (lv, exp) and the after values (lv_after, exp_after), so a
    /// caller can show the change between them.
    /// </summary>
    public class Chara {
        public int chara_id { get; set; }
        public int lv { get; set; }
        public int exp { get; set; }
        public int exp_after { get; set; }
        public int lv_after { get; set; }
        public bool is_lvmax { get; set; }
        public bool is_released { get; set; }
        public string release_end_date { get; set; }
    }

    /// <summary>
    /// Same obj_kind/obj_id/obj_value shape as ObjData but a separate type, so it must be copied
    /// into an ObjData to use that class's helpers.
    /// </summary>
    public class Reward {
        public int obj_kind { get; set; }
        public int obj_id { get; set; }
        public int obj_value { get; set; }
    }

    public class NextStage {
        public int category { get; set; }
        public int event_id { get; set; }
        public int stage_id { get; set; }
        public string quest_name { get; set; }
        public int difficulty { get; set; }
        public string continue_id { get; set; }
        public int story_id { get; set; }
        public int first_reward_free_credit { get; set; }
        public int reward_coin { get; set; }
    }

    public PuzzleFinish() {
    }
}
