/*
 * Row variant that adds a rank icon, shown and set from the user's rank for users and hidden for
 * group entries.
 */
using UnityEngine;
using UnityEngine.UI;

using drataVio.core;
using drataVio.core.actions;
using drataVio.models;
using drataVio.models.types;

namespace prefabs.rankings {
  public class MyRangeMe : MyRangeEntry {
    [Header("Rank")]
    public Image rankImage;

    public override void Visit(GetRanking.UserRankProfile profile) {
      base.Visit(profile);

      rankImage.SetActive(true);
      rankImage.sprite = Models.con.GetRankSprite(profile.rank);
    }

    public override void Visit(GetRanking.GroupRankProfile profile) {
      base.Visit(profile);

      rankImage.SetActive(false);
    }
  }
}
