/*
 * Fills a ranking's details: the scroller gets the ranked profiles in chunks, and the range around
 * the player becomes rows in rangeContainer, one per entry.
 */
using drataVio.core;
using drataVio.core.actions;
using drataVio.models.types;
using UnityEngine;

namespace prefabs.rankings
{
    public class Details : MonoBehaviour
    {
        public RankingScroller scroller;
        public Description description;
        public YearMonthSelector yearMonthSelector;

        [Header("My range")]
        public Transform rangeContainer;
        public MyRangeMe myRangeMePrefab;
        public MyRangeOther myRangeOtherPrefab;

        public void SetData(Ranking ranking, int yearMonthIndex, GetRanking.IRankProfile[] profiles, int chunkSize, GetRanking.IRankProfile[] range)
        {
            scroller.SetData(ranking, yearMonthIndex, profiles, chunkSize);

            using (var mePool = Pool.Adder(myRangeMePrefab))
            using (var otherPool = Pool.Adder(myRangeOtherPrefab))
            {
                // A null range adds no rows.
                for (int i = 0; range != null && i < range.Length; i++)
                {
                    // Entries of the player's own user or group use the MyRangeMe prefab and all
                    // others use MyRangeOther; each row is then filled through Accept.
                    MyRangeEntry entry = range[i].IsMyUserOrGroup() ? (MyRangeEntry) mePool.AddTo(rangeContainer) : otherPool.AddTo(rangeContainer);
                    // Sibling index i keeps the rows in range order even though they come from two
                    // pools.
                    entry.transform.SetSiblingIndex(i);
                    range[i].Accept(entry);
                }
            }
        }
    }
}
