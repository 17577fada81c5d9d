/*
 * Concrete scroller for transport report entries; it adds no members.
 */
using drataVio.core.actions;

namespace prefabs
{
    public class TransportScroller : InfiniteScroller<GetTransports.TransportEntry>
    {
        
    }
}
