/*
 * Shows plain rankings, Battle by default, that have no countdown, preview or month choice. It
 * clears the countdown, marks the nav item and loads the first chunk into details. With no timers
 * or subscriptions, ResetPage has nothing to undo.
 */
using UnityEngine;

using drataVio.core;
using drataVio.core.actions;
using drataVio.models;
using drataVio.models.profiles;
using drataVio.models.types;

namespace prefabs.rankings {
  public sealed class RankingPage : ARankingPage {
    private Ranking _ranking = Ranking.Battle;

    public override void Show() {
      Show(_ranking);
    }

    public override void Show(Ranking ranking) {
      _ranking = ranking;

      parent.SetTitle(Models.i18n.Get("ranking." + _ranking.typeString));
      parent.SetCountdownText(string.Empty);
      parent.SetActiveComponents(RankingComponent.Navigation | RankingComponent.Details);

      parent.nav.SetCurrent(ni => ni.GetPayloadAs<RankingNavItem>().ranking == _ranking);

      Refresh();
    }

    public override void ResetPage() { }

    private void Refresh() {
      parent.loadingHint.SetActive(true);
      parent.details.SetActive(false);

      // Details stay hidden behind the loading hint until this answers.
      new GetRanking(_ranking, 0).Run(result => {
        parent.loadingHint.SetActive(false);
        parent.details.SetActive(true);
        parent.details.SetData(_ranking, 0, result.ranking, result.chunkSize, result.range);
      });
    }
  }
}
