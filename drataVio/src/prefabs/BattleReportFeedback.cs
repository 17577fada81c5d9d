/*
 * Turns the battle info from a battle report event into a report entry seen from the local
 * player's side, hands it to the embedded report row, and plays a victory or defeat sound to match
 * the result.
 */
namespace prefabs
{
  using prefabs.battleReports;
  using drataVio.core.actions;
  using drataVio.core.serverEvent;
  using drataVio.models;
  using drataVio.models.profiles;
  using drataVio.models.types;
  using drataVio.models.types.Reports;
  using scene.audio;

  public sealed class BattleReportFeedback : AbstractFeedback<BattleReportEvent>
  {
    public ReportsEntry report;

    public override AbstractFeedback InitFromEvent(BattleReportEvent e)
    {
      this.SetData(e.battle);
      return this;
    }

    private void SetData(GetBattleInfo.Result bi)
    {
      bool playerIsAttacker = ((UserProfile) bi.attacker).userID == Models.user.userID;
      // && binds tighter than ||, so this is a win when the player attacked and the attacker won,
      // or defended and the defender won; any winner value other than these two strings counts as
      // a loss.
      bool playerIsWinner = playerIsAttacker && (bi.winner == "attacker") || !playerIsAttacker && (bi.winner == "defender");
      // Opponent, loot and rank points come from the side matching the player's role, so the entry
      // reads the same whether the player attacked or defended.
      GetBattles.Entry entry = new GetBattles.Entry() {
        battleID = bi.battleID,
        opponent = playerIsAttacker ? bi.defender : bi.attacker,
        loot = playerIsAttacker ? bi.battle.attacker.loot : bi.battle.defender.loot,
        sectorID = bi.sectorID,
        role = playerIsAttacker ? BattleRole.attacker : BattleRole.defender,
        result = playerIsWinner ? BattleResult.win : BattleResult.lose,
        rankPoints = playerIsAttacker ? bi.battle.attacker.rankPoints : bi.battle.defender.rankPoints,
        dtEnd = bi.dtEnd,
        revengeID = bi.revengeID
      };
      this.report.SetData(entry);
      if (playerIsWinner)
        Sound.VICTORY.Play();
      else
        Sound.DEFEAT.Play();
    }

    public void OnDetailsOrProfileClick()
    {
      Feedback.Next();
    }
  }
}
