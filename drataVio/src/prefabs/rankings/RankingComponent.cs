/*
 * Ranking page parts as powers of two, so they combine.
 */
using System;

namespace prefabs.rankings
{
    [Flags]
    public enum RankingComponent
    {
        Navigation = 1,
        Details = 2,
        Description = 4,
        YearMonthSelector = 8,
        Preview = 16
    }
}
