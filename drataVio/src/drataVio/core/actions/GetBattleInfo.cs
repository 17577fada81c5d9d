/*
 * Fetches one battle by ID via HTTP GET and defines the reply shape. The reply holds both
 * profiles, the winner, start and end times, a loot-doubled flag, and the battle record: each
 * side's units, boosters, positions, skin, loot and rank points, plus the list of turns. The
 * Result classifies the battle by sector ID through Sector.
 */
using System;
using drataVio.models;
using static drataVio.models.Constants;
using drataVio.models.profiles;
using drataVio.models.types;
using models.types;
using Ware = drataVio.models.types.Ware;

namespace drataVio.core.actions {
  public sealed class GetBattleInfo : AbstractAction<GetBattleInfo.Result> {

    public sealed class BattleTeam {
      /// <summary>
      /// Counts per string key at the start of the battle; endUnits holds the same side's counts at
      /// the end.
      /// </summary>
      public System.Collections.Generic.Dictionary<string, int> startUnits;
      public System.Collections.Generic.Dictionary<string, int> endUnits;
      public string[] boosters;
      public System.Collections.Generic.Dictionary<string, int> positions;
      public string skin;
      public int medEvac;
      public Ware loot;
      public int rankPoints;
    }

    public sealed class TurnStruct {
      public int[][] a;
      public int[][] d;
    }

    /// <summary>
    /// This is the recorded fight: the attacking and defending teams plus the ordered turns.
    /// </summary>
    public sealed class Battle {
      public BattleTeam attacker;
      public BattleTeam defender;
      public TurnStruct[] turns;
    }

    public sealed class Result : AResult {
      public int battleID;
      public int sectorID;
      public string winner;
      public int revengeID;
      public IProfile attacker;
      public IProfile defender;
      public Battle battle;
      public DateTime dtStart;
      public DateTime dtEnd;
      public bool lootDoubled;

      /// <summary>
      /// Each Is method passes sectorID to the matching Sector check, so the battle's kind comes
      /// from the sector ID alone and not from a stored flag.
      /// </summary>
      public bool IsChallenge() {
        return Sector.IsChallenge(this.sectorID);
      }
      public bool IsGroupWar() {
        return Sector.IsGroupWar(this.sectorID);
      }
      public bool IsRevenge() {
        return Sector.IsRevenge(this.sectorID);
      }
      public bool IsDuel() {
        return Sector.IsDuel(this.sectorID);
      }
      public bool IsTown() {
        return Sector.IsTown(this.sectorID);
      }
      public bool IsTransport() {
        return Sector.IsTransport(this.sectorID);
      }
      public bool IsOutpost() {
        return Sector.IsOutpost(this.sectorID);
      }
      public bool IsHalloweenBoss() {
        return Sector.IsHalloweenBoss(this.sectorID);
      }
      public bool IsXmasBoss() {
        return Sector.IsXmasBoss(this.sectorID);
      }
      public bool IsEasterBoss() {
        return Sector.IsEasterBoss(this.sectorID);
      }
    }

    public GetBattleInfo(int battleID) : base("getBattleInfo", HttpMethod.Get) {

      AddField("battleID", battleID);

    }
  }
}
