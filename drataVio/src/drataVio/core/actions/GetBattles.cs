using System;
using drataVio.models;
using drataVio.models.profiles;
using drataVio.models.types;
using drataVio.models.types.Reports;
using models.types;
using Ware = drataVio.models.types.Ware;

namespace drataVio.core.actions {
  /// <summary>
  /// Fetches the current user's battles via HTTP GET. AEntry holds ID, opponent, loot and rank
  /// points; AExtEntry adds sector, role, result and end time; Entry adds the revenge ID.
  /// </summary>
  public sealed class GetBattles : AbstractAction<GetBattles.Result> {


    public abstract class AEntry {
      public int battleID;
      public IProfile opponent;
      public Ware loot;
      public int rankPoints;
    }

    public abstract class AExtEntry : AEntry {
      public int sectorID;
      public BattleRole role;
      public BattleResult result;
      public DateTime dtEnd;
    }

    public sealed class Entry : AExtEntry {
      public int revengeID;
    }

    public sealed class Result : AResult {
      public Entry[] battles;
    }

    public GetBattles() : base("getBattles", HttpMethod.Get) {

      // The user ID is read from Models.user at construction, so that model must already be
      // loaded.
      AddField("userID", Models.user.userID);

    }

  }
}
