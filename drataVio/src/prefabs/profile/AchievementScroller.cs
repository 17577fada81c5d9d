/*
 * Scrolls a list of achievements laid out two per row.
 */
using static drataVio.models.Constants;

namespace prefabs.profile
{
    public class AchievementScroller : InfiniteScroller<AchievementScroller.Row>
    {
        public struct Row
        {
            public readonly Achievement left;
            public readonly Achievement right;

            public Row(Achievement left, Achievement right)
            {
                this.left = left;
                this.right = right;
            }
        }

        public AchievementScroller()
        {
        }

        public static Row[] ToRows(Achievement[] acvs)
        {
            // Rounds up so that an odd count gets a last row. Five achievements give 3 rows,
            // (0,1), (2,3) and (4, null), and an empty array gives no rows.
            var rows = new Row[(acvs.Length + 1) / 2];
            for (int i = 0, half = acvs.Length / 2, j = 0; i < half; i++, j += 2)
            {
                rows[i] = new Row(acvs[j], acvs[j + 1]);
            }
            if (acvs.Length % 2 == 1)
            {
                rows[rows.Length - 1] = new Row(acvs[acvs.Length - 1], null);
            }

            return rows;
        }
    }
}
