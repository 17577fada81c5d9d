/*
 * Shows the solo or group happening ranking, chosen by _ranking, and keeps it in step with the
 * happening model. Show subscribes to All.Changed and loads the page. Each model change rechecks
 * the happening: it hides the window if the happening is gone, and reloads only when its status
 * differs from the one last loaded. A countdown timer follows the happening's end, and ResetPage
 * clears it together with the subscription; OnDisable also runs ResetPage.
 */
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
  public sealed class HappeningPage : ARankingPage {
    private Ranking _ranking = Ranking.Happening;

    [SerializeField]
    private Sprite headerImageSolo;
    [SerializeField]
    private Sprite headerImageGroup;

    /// <summary>
    /// Stays false once the details button is pressed, for later reloads too, since ResetPage does
    /// not restore it.
    /// </summary>
    private bool _showPreview = true;

    private All.Happening _happening;

    private TimerController.Timer _timer;
    /// <summary>
    /// Status at the last Refresh; OnModelsAllChanged compares against it to skip reloads when only
    /// other model data changed.
    /// </summary>
    private Happening.Status _prevStatus;

    private void OnDisable() {
      ResetPage();
    }

    public override void Show() {
      parent.SetActiveComponents(RankingComponent.Details | RankingComponent.Preview | RankingComponent.Description);
      parent.preview.SetButtonCallback(OnShowDetailsClick);

      All.Changed += OnModelsAllChanged;

      _happening = _ranking == Ranking.Happening ? Models.all.happening : Models.all.groupHappening;

      if (_happening == null) parent.Hide();
      else Refresh();
    }

    public override void Show(Ranking ranking) {
      // Only happening rankings are accepted; any other ranking throws before _ranking is touched.
      if (!ranking.isHappening) throw new System.InvalidOperationException("fuck");

      _ranking = ranking;
      Show();
    }

    public override void ResetPage() {
      ClearTimer();

      All.Changed -= OnModelsAllChanged;
    }

    private void ClearTimer() {
      if (_timer == null) return;

      TimerController.DeregisterTimer(_timer);
      _timer = null;
    }

    private void SetTimer() {
      ClearTimer();

      // Writes the text at once so it isn't blank until the first tick.
      SetCountdown((_happening.dtEnd - App.ServerNow).TotalSeconds);

      // In cooldown the text is fixed, so no timer is registered.
      if (_happening.status == Happening.Status.cooldown) return;

      _timer = TimerController.RegisterTimer(_happening.dtEnd, SetCountdown, 1);
    }

    private void SetCountdown(double remaining) {
      // Other statuses leave the countdown text as it was.
      if (_happening.status == Happening.Status.active)  {
        var formattedTime = Utilities.FormatTime(remaining).Color("#00AA3D").Bold();
        parent.SetCountdownText(Models.i18n.Get("rankings.remainingTime", "time", formattedTime));
      }
      else if (_happening.status == Happening.Status.cooldown) {
        parent.SetCountdownText(Models.i18n.Get("happening.hasEnded").ToUpper());
      }
    }

    private void Refresh() {
      _prevStatus = _happening.status;

      SetTitleAndDescription();

      SetTimer();

      parent.loadingHint.SetActive(true);
      parent.preview.SetActive(false);
      parent.details.SetActive(false);

      // Loads the first chunk at offset 0; the preview gets the leaders, while details are always
      // filled so opening them needs no new request.
      new GetRankingHappening(_ranking, 0).Run(result => {
        parent.loadingHint.SetActive(false);

        if (_showPreview) {
          parent.preview.SetActive(true);
          parent.preview.SetData(result.leaders, _ranking);
        }

        parent.details.SetActive(!_showPreview);
        parent.details.SetData(_ranking, 0, result.ranking, result.chunkSize, result.range);
      });
    }

    private void SetTitleAndDescription() {
      if (_ranking == Ranking.Happening) {
        parent.SetTitle(Models.i18n.Get("happening.titlePrefix") + Models.i18n.Get("happening." + _happening.type + ".title") + Models.i18n.Get("happening.titleSuffix"));
        parent.details.description.SetData(Models.i18n.Get("happening." + _happening.type + ".description"), headerImageSolo);
      }
      else {
        parent.SetTitle(Models.i18n.Get("groupHappening.titlePrefix") + Models.i18n.Get("groupHappening." + _happening.type + ".title") + Models.i18n.Get("happening.titleSuffix"));
        parent.details.description.SetData(Models.i18n.Get("groupHappening." + _happening.type + ".description"), headerImageGroup);
      }
    }

    private void OnModelsAllChanged() {
      _happening = _ranking == Ranking.Happening ? Models.all.happening : Models.all.groupHappening;

      // Example: an active happening that turns to cooldown passes here and reloads, which sets
      // the ended text and registers no timer.
      if (_happening != null && _happening.status == _prevStatus) return;

      if (_happening == null) parent.Hide();
      else Refresh();
    }

    public void OnShowDetailsClick() {
      Sound.BUTTON.Play();

      parent.preview.SetActive(false);
      parent.details.SetActive(true);

      _showPreview = false;
    }
  }
}
