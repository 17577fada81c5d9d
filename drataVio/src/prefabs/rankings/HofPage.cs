/*
 * Shows the hall-of-fame ranking, solo or group, for a month picked from the year-month dropdown.
 * Each load asks the server for the first chunk of the chosen month. It then fills preview,
 * details and dropdown from the result and starts a countdown to the month's end; when that
 * countdown finishes, the same month is loaded again. Separate preview flags keep the solo and
 * group choices apart.
 */
using System;

using UnityEngine;
using UnityEngine.UI;

using scene.audio;
using drataVio;
using drataVio.core;
using drataVio.core.actions;
using drataVio.models;
using drataVio.models.types;

using Ranking = drataVio.models.types.Ranking;

namespace prefabs.rankings {
  public sealed class HofPage : ARankingPage {
    private Ranking _ranking = Ranking.Hof;

    /// <summary>
    /// Per-kind flags: opening details for the solo list leaves the group preview showing, and the
    /// other way round.
    /// </summary>
    private bool _showHofPreview = true;
    private bool _showGroupHofPreview = true;

    private TimerController.Timer _timer;

    private int _yearMonthIndex;

    private void OnDisable() {
      ResetPage();
    }

    public override void Show() {
      Show(_ranking);
    }

    public override void Show(Ranking ranking) { 
      _ranking = ranking;

      parent.SetTitle(Models.i18n.Get("ranking." + _ranking.typeString));
      parent.SetActiveComponents(RankingComponent.Navigation | RankingComponent.Details | RankingComponent.Preview | RankingComponent.YearMonthSelector);
      parent.preview.SetButtonCallback(OnShowDetailsClick);
      parent.details.yearMonthSelector.SetCallback(Refresh);
      // Selects the first month, matching the Refresh(0) below.
      parent.details.yearMonthSelector.dropdown.value = 0;

      parent.nav.SetCurrent(ni => ni.GetPayloadAs<RankingNavItem>().ranking == _ranking);
      
      Refresh(0);
    }

    public override void ResetPage() {
      ClearTimer();
    }

    private void ClearTimer() {
      if (_timer == null) return;

      TimerController.DeregisterTimer(_timer);
      _timer = null;
    }

    private void Refresh(int yearMonthIndex) { 
      _yearMonthIndex = yearMonthIndex;

      // Read before the request so the callback uses the choice made at call time.
      var showPreview = (_ranking.isGroup && _showGroupHofPreview) || (!_ranking.isGroup && _showHofPreview);

      parent.loadingHint.SetActive(true);
      parent.preview.SetActive(false);
      parent.details.SetActive(false);

      new GetRankingHof(_ranking, 0, _yearMonthIndex).Run(result => {
        parent.loadingHint.SetActive(false);

        if (showPreview) {
          parent.preview.SetActive(true);
          parent.preview.SetData(result.leaders, _ranking);
        }

        parent.details.SetActive(!showPreview);
        parent.details.SetData(_ranking, _yearMonthIndex, result.ranking, result.chunkSize, result.range);

        parent.details.yearMonthSelector.SetData(result.yearMonth);

        // The server may answer with another index than the one asked for. It replaces ours after
        // the options are set, because SetCountdown's else branch reads the option at this index.
        _yearMonthIndex = result.yearMonthIndex;

        SetCountdown(result.dtHofEnd);
      });
    }

    private void SetCountdown(DateTime? dtHofEnd) {
      ClearTimer();

      // With an end time, shows the server's current month name and remaining time; without one,
      // shows only the selected dropdown label.
      if (dtHofEnd != null) {
        var serverNow = App.ServerNow;
        // Computed once, so the month name is not updated while the timer ticks.
        var serverMonthFormatted = serverNow.ToString("MMMM").ToUpper().Bold().Color("#00AA3DFF");
        SetCountdown((dtHofEnd.Value - serverNow).TotalSeconds, serverMonthFormatted);

        _timer = TimerController.RegisterTimer(dtHofEnd.Value, 
                                               remainingSeconds => SetCountdown(remainingSeconds, serverMonthFormatted), 
                                               1,
                                               onDone: () => Refresh(_yearMonthIndex));
      }else {
        parent.SetCountdownText(parent.details.yearMonthSelector.dropdown.options[_yearMonthIndex].text.ToUpper().Bold().Color("#00AA3DFF"));
      }
    }

    private void SetCountdown(double remaining, string serverMonthFormatted) {
      var formattedTime = Utilities.FormatTime(remaining).Bold().Color("#00AA3DFF");
      parent.SetCountdownText( serverMonthFormatted + " " + Models.i18n.Get("rankings.remainingTime", "time", formattedTime));
    }

    public void OnShowDetailsClick() {
      Sound.BUTTON.Play();

      parent.preview.SetActive(false);
      parent.details.SetActive(true);

      if (_ranking.isGroup) _showGroupHofPreview = false;
      else                  _showHofPreview = false;
    }
  }
}
