/*
 * Shows one row of the in-game friend grid. It fills the row's friend cells from a slice of the
 * shared friend array and hides the cells it does not need.
 */
using drataVio.core;
using drataVio.core.actions;

namespace prefabs
{
    public class FriendlistRowEntity : InfiniteScroller<FriendlistScroller.Row>.Entry
    {
        public FriendlistItem[] friendlistItems;

        public override void SetData(FriendlistScroller.Row data)
        {
            SetData(data.friends, data.startIndex, data.endIndex);
        }
        
        private void SetData(GetFriendList.Friend[] data, int startIndex, int endIndex)
        {
            int itemIndex = 0;

            // Fills cells from index 0 with friends startIndex to endIndex minus one; a row
            // covering 10 to 12 fills cells 0 and 1.
            for (int dataIndex = startIndex; dataIndex < endIndex; ++dataIndex, ++itemIndex)
            {
                friendlistItems[itemIndex].SetActive(true);
                friendlistItems[itemIndex].SetData(data[dataIndex]);
            }

            // hide the remaining items
            for (; itemIndex < 5; ++itemIndex)
            {
                // Loops up to index 4, so friendlistItems must hold at least five cells, one per
                // slot of the scroller's ROW_LENGTH.
                friendlistItems[itemIndex].SetActive(false);
            }
        }
    }
}
