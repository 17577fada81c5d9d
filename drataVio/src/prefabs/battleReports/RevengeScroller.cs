/*
 * An infinite scroller over possible revenge entries that adds no members.
 */
using drataVio.core.actions;

namespace prefabs.battleReports {
    public class RevengeScroller : InfiniteScroller<GetPossibleRevenges.Entry> { }
}
