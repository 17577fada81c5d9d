/*
 * Navigation payload whose Ranking is parsed from the serialized string after each
 * deserialization, so lookups read the cached value.
 */
using UnityEngine;

using drataVio.models.types;

namespace prefabs.rankings {
  public class RankingNavItem : MonoBehaviour, ISerializationCallbackReceiver {
    public string rankingString;

    private Ranking _ranking;
    public Ranking ranking => _ranking;

    public void OnBeforeSerialize() { }

    public void OnAfterDeserialize() {
      _ranking = Ranking.FromString(rankingString);
    }
  }
}
