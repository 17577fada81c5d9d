/*
 * Holds the leader cards shown before the full list, and the button that opens details.
 */
using UnityEngine;
using UnityEngine.UI;

using drataVio.core.actions;
using drataVio.models.types;

namespace prefabs.rankings {
  public class Preview : MonoBehaviour {
    public GameObject previewProfilesContainer;

    public RankingPreviewProfile[] previewProfiles;

    public Button showDetails;

    public void SetData(GetRanking.IRankProfile[] data, Ranking ranking) {
      // Fills one card per leader; previewProfiles needs at least data.Length slots, and unused
      // slots keep their old content.
      for (var i = 0; i < data.Length; i++) previewProfiles[i].SetData(data[i], ranking);
    }

    public void SetButtonCallback(UnityEngine.Events.UnityAction callback) {
      showDetails.onClick.RemoveAllListeners();
      showDetails.onClick.AddListener(callback);
    }
  }
}
