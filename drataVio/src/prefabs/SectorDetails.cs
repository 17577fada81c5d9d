/*
 * Fills a region panel with the localized title containing the region name and one pooled loot
 * entry per reward under lootContainer.
 */
using drataVio.core;
using drataVio.models;
using UnityEngine;
using UnityEngine.UI;

namespace prefabs
{
    public class SectorDetails : MonoBehaviour
    {
        public Text txtRegion;
        public Transform lootContainer;
        public ChallengeAwardEntry lootPrefab;

        public void SetRegion(string regionName, models.types.Reward[] loot)
        {
            txtRegion.text = Models.i18n.Get("map.targetDetails", "name", regionName);

            // The pool is disposed after all rewards are added. An empty array adds no entries,
            // and a null array throws NullReferenceException inside the block.
            using (var lootPool = Pool.Adder(lootPrefab))
            {
                foreach (var reward in loot)
                {
                    lootPool.AddTo(lootContainer).SetData(reward);
                }
            }
        }
    }
}
