/*
 * Closes the generic infinite scroller over group war entries so it can be used as a concrete
 * component.
 */
using drataVio.core;
using drataVio.core.actions;
using UnityEngine;

namespace prefabs
{
    public class GroupWarListScroller : InfiniteScroller<GetGroupWars.GroupWarEntry>
    {
    }
}
