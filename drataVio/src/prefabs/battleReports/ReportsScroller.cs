/*
 * An infinite scroller over battle report entries that adds no members.
 */
using drataVio.core.actions;

namespace prefabs.battleReports {
    public class ReportsScroller : InfiniteScroller<GetBattles.Entry> { }
}
