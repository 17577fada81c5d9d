using System;
using System.Linq;
using drataVio.models;
using drataVio.models.types;

namespace drataVio.core
{
    // Prices in coins: remaining time at one coin per started SECONDS_PER_COIN, missing wares as the time the
    // town's money production needs to earn their value (wares valued at their average trade price).
    public static class BuyAndStart
    {
        private const double SECONDS_PER_COIN = 300;
        private static readonly string[] TRADE_WARES = { "cig", "car", "tech", "arms" };

        public static double GetMoneyPerHour()
        {
            // Sum of primaryEffect over money-producing buildings, scaled by the town's energy
            // level.
            var production = Models.town.buildings.Values
                .Where(b => b.GetCon().clazz == "production" && b.GetCon().resource == "money")
                .Sum(b => b.primaryEffect);
            return production * Models.town.GetEnergyLevel();
        }

        public static int GetCoinsForTime(double seconds)
        {
            // One coin per started 300 seconds: 300 s costs 1 coin and 301 s costs 2. Zero or
            // negative time costs 0.
            return seconds <= 0 ? 0 : (int) Math.Ceiling(seconds / SECONDS_PER_COIN);
        }

        public static int GetCoinsForCost(Ware cost)
        {
            var wares = Models.town.wares;
            // Example: a cost of 1000 money with 400 held adds 600. A ware with no trade entry
            // adds nothing.
            double value = Math.Max(0, cost.money - wares.money);
            foreach (var type in TRADE_WARES)
            {
                Constants.TradeWare trade;
                var missing = Math.Max(0, cost[type] - wares[type]);
                if (missing > 0 && Models.con.tradeWares != null && Models.con.tradeWares.TryGetValue(type, out trade))
                {
                    value += missing * trade.average;
                }
            }
            if (value <= 0) { return 0; }

            // The value is turned into production time at no less than 1 money per hour. Example:
            // a value of 600 at 1200 per hour is 1800 s, which is 6 coins.
            return GetCoinsForTime(value / Math.Max(1, GetMoneyPerHour()) * 3600);
        }
    }
}
