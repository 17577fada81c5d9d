/*
 * Shows the results of a cleared map. SectorLiberation fills a medal image, a region name and the
 * time, battle, kill and loss counts from a ClearMapEvent, and adds one LiberationRewardItem per
 * reward through a pool adder. It plays the victory sound each time it is enabled. It returns true
 * from IsFeedback, so hiding it leads to Feedback.Next.
 */
using drataVio.core;
using drataVio.core.serverEvent;
using drataVio.models;
using scene;
using scene.audio;
using UnityEngine;
using UnityEngine.UI;

namespace prefabs
{
    public class LiberationRewardItem: MonoBehaviour
    {
        public Image icon;
        public Text amount;
        public void Init(models.types.Reward reward)
        {
            icon.sprite = reward.GetSprite();
            // "N0" adds group separators and no decimals, so 12345 shows as 12,345 under an
            // English culture.
            amount.text = reward.amount.ToString("N0");
        }
    }

    public class SectorLiberation : FullscreenWindow
    {
        [SerializeField] private Image imgMedal;
        [SerializeField] private Text txtRegionName;
        [SerializeField] private Text txtTime;
        [SerializeField] private Text txtBattles;
        [SerializeField] private Text txtKilled;
        [SerializeField] private Text txtLost;
        [SerializeField] private LayoutGroup rewardItemContainer;
        [SerializeField] private LiberationRewardItem rewardItemPrefab;

        void OnEnable()
        {
            Sound.VICTORY.Play();
        }

        public void OnClearMapEvent(ClearMapEvent e)
        {
            int iteration = e.townMapStats.iteration;
            // An iteration of 30 or more is logged and replaced by Map.ITERATIONS_PER_MAP before
            // it is used as a key for the medal sprite and the region name.
            if (iteration >= 30)
            {
                Debug.LogWarning("SectorLiberation.OnClearMapEvent() - iteration = " + iteration);
                iteration = drataVio.models.Map.ITERATIONS_PER_MAP;
            }
            imgMedal.sprite = ResourceHolder.mapImagesNamed[iteration];
            txtRegionName.text = Models.map.GetRegionName(iteration);
            txtTime.text = Models.i18n.Get("liberation.time", "time", Utilities.FormatTime((double)e.townMapStats.duration));
            txtBattles.text = Models.i18n.Get("liberation.battles", "battles", e.townMapStats.ops.ToString("N0"));
            txtKilled.text = Models.i18n.Get("liberation.killed", "killed", e.townMapStats.killed.ToString("N0"));
            txtLost.text = Models.i18n.Get("liberation.lost", "lost", e.townMapStats.lost.ToString("N0"));


            // The adder is disposed when the block ends, after every reward has been added to the
            // container.
            using (GOPoolAdder<LiberationRewardItem> a = Pool.Adder(rewardItemPrefab))
            {
                foreach (models.types.Reward reward in e.townMapStats.rewards)
                {
                    a.AddTo(rewardItemContainer).Init(reward);
                }
            }
        }
        public override bool IsFeedback()
        {
            return true;
        }
    }
}
