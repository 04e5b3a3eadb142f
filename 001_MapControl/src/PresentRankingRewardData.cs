/*
 * ServerData-derived holder whose reward list holds StoryFinishData entries.
 */
using System.Collections.Generic;

public class PresentRankingRewardData : ServerData {
    public System.Collections.Generic.List<StoryFinishData> reward { get; set; }

    public PresentRankingRewardData() {
    }
}
