/*
 * On Awake, looks up the skin named by skinType in the configured skin items, shows its image and
 * prints three effects as percentages. Each effect value is read from the effects dictionary under
 * a fixed key. A missing key leaves the value at 0, which shows "--", as does any value at or
 * below 0.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;
using drataVio.models;
using static drataVio.models.Constants;

namespace prefabs.ui {
    public sealed class BattleGuideSkin : MonoBehaviour {
        [SerializeField] public string skinType;
        [FormerlySerializedAs("starsImage")] [SerializeField] public Image skinImage;
        [SerializeField] public Text powerText;
        [SerializeField] public Text healthText;
        [SerializeField] public Text medEvacText;

        void Awake() {
            SkinItem skinItem = Models.con.skinItems[skinType];
            skinImage.sprite = skinItem.image;
            PrepareEffects(skinItem.effects);
        }

        void PrepareEffects(Dictionary<string, double> effects) {
            double powerChance;
            effects.TryGetValue("power.all", out powerChance);
            // Effect values are whole percentages scaled to fractions for the "P0" format. For
            // example, 15 becomes 0.15, which prints "+15%" in en-US.
            powerText.text = powerChance > 0 ? "+" + (powerChance * 0.01).ToString("P0") : "--";

            double healthChance;
            effects.TryGetValue("health.all", out healthChance);
            healthText.text = healthChance > 0 ? "+" + (healthChance * 0.01).ToString("P0") : "--";

            double medEvacChance;
            effects.TryGetValue("medEvac", out medEvacChance);
            medEvacText.text = medEvacChance > 0 ? "+" + (medEvacChance * 0.01).ToString("P0") : "--";
        }
    }
}
