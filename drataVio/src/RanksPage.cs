/*
 * Lists every rank in two columns and shows the user's progress toward the next rank. The rows are
 * built on the first user change after the page is enabled. Each later change refreshes the points
 * text, the icons and the highlighted row.
 */
using drataVio;
using drataVio.core;
using drataVio.models;
using prefabs;
using scene;
using UnityEngine;
using UnityEngine.UI;


/// <summary>
/// The page that will be displayed when rank button is clicked.
/// </summary>
public class RanksPage : Page {
    public RankItem rankItemPrefab;
    public Text rankPoints;
    public Slider progress;
    public Image currentRankIcon;
    public Image nextRankIcon;
    public GameObject leftCol;
    public GameObject rightCol;

    private int _currentRank;
    private RankItem[] _ranks;


    public override string GetTitle() {
        return Models.i18n.Get("ranksOverview");
    }


    private void OnEnable() {
        User.Changed += OnUserChange;
    }


    private void OnDisable() {
        User.Changed -= OnUserChange;
    }


    public void OnUserChange() {
        if ( _ranks == null ) {
            Init();
        }
        UpdateCurrentRank(Models.user);
    }

    
    private void Init() {
        _ranks = new RankItem[Models.con.ranks.Length];

        // Integer half: with 15 ranks, rows 1–7 go to the left column and rows 8–15 to the right.
        var half = Models.con.ranks.Length/2;
        for ( var i = 0; i < Models.con.ranks.Length; i++ ) {
            var rankItem = (i < half ? leftCol : rightCol).AddInstance(rankItemPrefab);
            rankItem.Init(i+1);
            _ranks[i] = rankItem;
        }
    }

    
    private void UpdateCurrentRank(User user) {
        var ranks = Models.con.ranks;
        // At or past the last rank there is no next threshold, so progress is shown as full and
        // points are compared with the final threshold.
        if ( user.rank >= ranks.Length ) {
            progress.value = 100;
            this.rankPoints.text = user.rankPoints.ToString("N0") + " / " + ranks[ranks.Length - 1].ToString("N0");
            currentRankIcon.sprite = Models.con.GetRankSprite(ranks.Length);
            nextRankIcon.sprite = ResourceHolder.emptySprite;

            UpdateRankItems(user);

            return;
        }

        progress.value = user.rankProgress;
        // The threshold for rank r sits at ranks[r-1], so user.rank must be at least 1. With
        // thresholds 0, 100 and 250, rank 2 with 180 points shows "80 / 150".
        var rankThreshold = ranks[user.rank - 1];
        var rankNext = ranks[user.rank];
        var rankPoints = user.rankPoints;

        this.rankPoints.text = (rankPoints - rankThreshold).ToString("N0") + " / " + (rankNext - rankThreshold).ToString("N0");
        currentRankIcon.sprite = Models.con.GetRankSprite(user.rank);
        nextRankIcon.sprite = Models.con.GetRankSprite(user.rank + 1);

        UpdateRankItems(user);
    }


    private void UpdateRankItems(User user) {
        if ( user.rank == _currentRank ) {
            return;
        }

        // A _currentRank of 0 means no row is highlighted yet; otherwise the old row returns to
        // its striped look.
        if ( _currentRank > 0 ) {
            _ranks[_currentRank - 1].SetNormal();
        }
        _ranks[user.rank - 1].SetCurrent();
        _currentRank = user.rank;
    }
}
