/*
 * Shows one battle's loot as six slots: money, arms, car, cig, tech and rank points. The outer
 * Init copies each amount from the Ware and the separate rank points into its slot. In each slot,
 * a zero amount dims the icon and hides its number, and any other amount shows the full icon and
 * the shortened number.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using drataVio.core;
using drataVio.models.types;

namespace prefabs.battleReports {
    public class BattleReportsLoot : MonoBehaviour {
        [Serializable]
        public class Loot {
            public Image image;
            public Text text;
            
            public void Init(int amount) {
                image.color = amount != 0 ? LOOT_IMAGE_COLOR : NO_LOOT_IMAGE_COLOR;
                text.text = Utilities.ShortNum(amount, false);
                text.SetActive(amount != 0);
            }
            
            /// <summary>
            /// Both colours are white and differ only in alpha, 255 against 50. An empty slot
            /// therefore fades without changing the icon's own colours.
            /// </summary>
            private static readonly Color LOOT_IMAGE_COLOR    = new Color32(255, 255, 255, 255);
            private static readonly Color NO_LOOT_IMAGE_COLOR = new Color32(255, 255, 255, 50);
        }
        public Loot money;
        public Loot arms;
        public Loot car;
        public Loot cig;
        public Loot tech;
        public Loot rankPoints;

        public void Init(Ware ware, int rankPoints) {
            money.Init(ware.money);
            arms.Init(ware.arms);
            car.Init(ware.car);
            cig.Init(ware.cig);
            tech.Init(ware.tech);
            this.rankPoints.Init(rankPoints);
        }
    }
}
