using drataVio.core;
using drataVio.core.actions;
using scene.group;
using UnityEngine;

namespace prefabs
{
    public class GroupWarListScroller : InfiniteScroller<GetGroupWars.GroupWarEntry>
    {
    }
}
