/*
 * Row variant that adds the entry's name text on top of the base position, logo and score, for
 * both users and groups.
 */
using UnityEngine;
using UnityEngine.UI;

using drataVio.core.actions;
using drataVio.models;
using drataVio.models.types;
using drataVio.models.profiles;

namespace prefabs.rankings {
  public class MyRangeOther : MyRangeEntry {
    [Header("Name")]
    public Text entryname;

    public override void Visit(GetRanking.UserRankProfile profile) {
      base.Visit(profile);

      entryname.text = profile.name;
    }

    public override void Visit(GetRanking.GroupRankProfile profile) {
      base.Visit(profile);

      entryname.text = profile.name;
    }
  }
}
