/*
 * Base for rows that draw one ranked user or group through the visitor interface; subclasses
 * extend each Visit after calling base.
 */
using UnityEngine;
using UnityEngine.UI;

using drataVio.core.actions;
using drataVio.models;
using drataVio.models.types;

namespace prefabs.rankings {
  public abstract class MyRangeEntry : MonoBehaviour, GetRanking.IRankProfileView {
    [Header("Position")]
    public Text position;
    public Image positionImage;

    [Header("Profile")]
    public Logo logo;
    public Text score;

    protected void SetPosition(int pos) {
      // Non-positive positions show a dash: 0 gives "-", while 1234 gives "1,234" under a culture
      // with comma grouping.
      position.text = pos <= 0 ? "-" : pos.ToString("N0");
      positionImage.sprite = Ranking.GetPositionSprite(pos);
    }

    public virtual void Visit(GetRanking.UserRankProfile profile) {
      SetPosition(profile.position);
      logo.SetData(profile, true);
      score.text = profile.score.ToString("N0");
    }

    public virtual void Visit(GetRanking.GroupRankProfile profile) {
      SetPosition(profile.position);
      logo.SetData(profile, true);
      score.text = profile.score.ToString("N0");
    }
  }
}
