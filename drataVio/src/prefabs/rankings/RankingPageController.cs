/*
 * Fullscreen ranking window that owns three subpages and the widgets they share through their
 * parent field. Navigation changes arrive via OnNavigationChange, registered in Awake, and go to
 * Show. Show resets the current page's timers and subscriptions before switching: hall-of-fame
 * rankings use the hof page, and all others the generic page. Happening rankings are shown through
 * ShowHappening, which calls the happening page directly and leaves _page unchanged.
 */
using UnityEngine;
using UnityEngine.UI;

using drataVio.core;
using drataVio.core.actions;
using drataVio.models;
using drataVio.models.types;

namespace prefabs.rankings {
  internal static class RankingComponentExtensions {
    public static bool Has(this RankingComponent v, RankingComponent f) {
      // Flag test that is true when any bit of f is set in v; for example, Navigation|Details has
      // Details.
      return (v & f) > 0;
    }
  }

  public class RankingPageController : FullscreenWindow, INavigationChangeListener {
    public Text titleText;

    [Header("Basics")]
    [SerializeField]
    private Text countdown;
    [SerializeField]
    private RectTransform contentTx;
    private static readonly Vector2 defaultContentPosition = new Vector2(90f, -50f);
    private static readonly Vector2 centeredContentPosition = new Vector2(0f, -50f);

    [Header("Subpages")]
    [SerializeField]
    private ARankingPage ranking;
    [SerializeField]
    private HofPage      hof;
    [SerializeField]
    private HappeningPage happening;

    [Header("Components")]
    public NavItemGroup    nav;
    public Details         details;
    public Preview         preview;

    [Header("Hints")]
    public GameObject loadingHint;

    private ARankingPage _page;

    private void Awake() {
      nav.Register(this);
    }

    public void SetTitle(string title) {
      titleText.text = title;
    }

    public void ShowCurrent() {
      // Falls back to the generic page when nothing has been shown yet.
      if (!_page) _page = ranking;
      _page.Show();
    }

    public void ShowHappening(Ranking ranking) {
      happening.Show(ranking);
    }

    public void Show(Ranking rankingToShow) {
      if (_page) _page.ResetPage();

      _page = rankingToShow.isHof ? (ARankingPage) hof : ranking;
      _page.Show(rankingToShow);
    }

    public void SetCountdownText(string text) {
      countdown.text = text;
    }

    public void SetActiveComponents(RankingComponent rankingComponents) {
      nav.SetActive(rankingComponents.Has(RankingComponent.Navigation));
      details.SetActive(rankingComponents.Has(RankingComponent.Details));
      details.description.SetActive(rankingComponents.Has(RankingComponent.Description));
      details.yearMonthSelector.SetActive(rankingComponents.Has(RankingComponent.YearMonthSelector));
      preview.SetActive(rankingComponents.Has(RankingComponent.Preview));

      // With navigation visible the content sits at x 90; pages without navigation, like the
      // happening page, center it at x 0.
      contentTx.anchoredPosition = rankingComponents.Has(RankingComponent.Navigation) ? defaultContentPosition : centeredContentPosition;
    }
    
    public void OnNavigationChange(NavigationEvent evt) {
      Show(evt.currentItem.GetPayloadAs<RankingNavItem>().ranking);
    }
  }
}
