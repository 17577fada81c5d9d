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
      return (AbstractFeedback) this;
    }

    private void SetData(GetBattleInfo.Result bi)
    {
      bool flag1 = ((UserProfile) bi.attacker).userID == Models.user.userID;
      bool flag2 = flag1 && (bi.winner == "attacker") || !flag1 && (bi.winner == "defender");
      GetBattles.Entry entry = new GetBattles.Entry() {
        battleID = bi.battleID,
        opponent = flag1 ? bi.defender : bi.attacker,
        loot = flag1 ? bi.battle.attacker.loot : bi.battle.defender.loot,
        sectorID = bi.sectorID,
        role = flag1 ? BattleRole.attacker : BattleRole.defender,
        result = flag2 ? BattleResult.win : BattleResult.lose,
        rankPoints = flag1 ? bi.battle.attacker.rankPoints : bi.battle.defender.rankPoints,
        dtEnd = bi.dtEnd,
        revengeID = bi.revengeID
      };
      this.report.SetData(entry);
      if (flag2)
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
