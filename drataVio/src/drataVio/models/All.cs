/*
 * Holds trade prices, a group war schedule and two happenings as one change-tracked model; as a
 * ChangeEventSource subclass it is stored and announced through the static members of
 * ChangeEventSource<All>.
 */
using System;
using System.Collections.Generic;
using drataVio.models.types;

namespace drataVio.models
{
  public sealed class All : ChangeEventSource<All>
  {
    public sealed class Happening
    {
      public int id;
      public string type;
      public types.Happening.Status status;
      public DateTime dtEnd;

      public bool IsActive() => status == types.Happening.Status.active;
      public bool IsWarmup() => status == types.Happening.Status.warmup;
      public bool IsCooldown() => status == types.Happening.Status.cooldown;
    }

    public sealed class GroupWarSchedule
    {
      public DateTime dt;
      public bool soon;
    }

    public Dictionary<string, double> tradePrices;
    public GroupWarSchedule groupWarSchedule;
    public Happening happening;
    public Happening groupHappening;

    public override Models.Types type => Models.Types.all;

    /// <summary>
    /// Multiplies the stored price by the user's sales boost factor and formats it with a
    /// per-resource number of decimals: cig 2, car and tech 1, arms 0. For example, price 1.5 with
    /// factor 1.2 gives "1.80". Any other name throws, and a listed name missing from tradePrices
    /// throws KeyNotFoundException.
    /// </summary>
    public string FormatTradePrice(string resource)
    {
      var factor = Models.user.GetSalesBoostFactor();

      switch (resource)
      {
        case "cig":
          return (tradePrices["cig"] * factor).ToString("N2");
        case "car":
          return (tradePrices["car"] * factor).ToString("N1");
        case "tech":
          return (tradePrices["tech"] * factor).ToString("N1");
        case "arms":
          return (tradePrices["arms"] * factor).ToString("N0");
        default:
          throw new ArgumentException("resource = " + resource);
      }
    }
  }
}
