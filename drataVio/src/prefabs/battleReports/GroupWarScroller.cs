/*
 * An infinite scroller over group war battle entries that adds no members.
 */
using drataVio.core.actions;

namespace prefabs.battleReports {
    public class GroupWarScroller : InfiniteScroller<GetGroupWarBattles.Entry> { }
}
