/*
 * Fills one rank-list row with the rank number, icon and localized name. Its colors switch between
 * a striped normal look and a highlighted current-rank look; the icon's color is never touched.
 */
using drataVio.models;
using scene;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Single rank as element of rank list.
/// </summary>
public class RankItem : MonoBehaviour {
    /// <summary>
    /// Light and dark rows share number and text colors and differ only in background: a faint tint
    /// versus fully transparent.
    /// </summary>
    private static readonly Color _lightBgColor = new Color32(235, 235, 235, 16);
    private static readonly Color _lightNumberColor = new Color32(235, 235, 235, 64);
    private static readonly Color _lightTextColor = new Color32(235, 235, 235, 255);

    private static readonly Color _darkBgColor = new Color32(0, 0, 0, 0);
    private static readonly Color _darkNumberColor = new Color32(235, 235, 235, 64);
    private static readonly Color _darkTextColor = new Color32(235, 235, 235, 255);

    private static readonly Color _currentBgColor = new Color32(0, 170, 61, 255);
    private static readonly Color _currentNumberColor = new Color32(41, 40, 39, 64);
    private static readonly Color _currentTextColor = new Color32(41, 40, 39, 255);

    public Text rankNumber;
    public Image rankIcon;
    public Text rankName;
    public Image bgImage;

    private int _rank;


    public void Init(int rank) {
        _rank = rank;
        rankNumber.text = rank.ToString("N0");
        rankIcon.sprite = Models.con.GetRankSprite(rank);
        rankName.text = Models.i18n.Get("rank_" + rank);
        SetNormal();
    }


    public void SetCurrent() {
        bgImage.color = _currentBgColor;
        rankNumber.color = _currentNumberColor;
        rankName.color = _currentTextColor;
    }


    public void SetNormal() {
        // Odd ranks get the transparent background and even ranks the faint one, so rank 3 is dark
        // and rank 4 light.
        if ( _rank % 2 == 1 ) {
            bgImage.color = _darkBgColor;
            rankNumber.color = _darkNumberColor;
            rankName.color = _darkTextColor;
            return;
        }

        bgImage.color = _lightBgColor;
        rankNumber.color = _lightNumberColor;
        rankName.color = _lightTextColor;
    }
}
