/*
 * Shows how a unit fares against each opposing unit type. A battle-class unit is compared with
 * defense units, and any other unit with battle units. ShowWith first computes each ratio while
 * tracking the lowest and highest, then gives every icon its ratio together with that range.
 */
using System.Collections.Generic;
using drataVio.models;
using static drataVio.models.Constants;
using UnityEngine;
using UnityEngine.UI;

namespace prefabs
{
    public class DamageMatrix : MonoBehaviour
    {
        public DamageMatrixIcon[] icons;

        public void ShowWith(Unit unit)
        {
            var iconRatios = new Dictionary<string, float>();
            var targets = unit.clazz == "battle" ? Models.con.defenseUnits : Models.con.battleUnits;
            var min = 1.0f;
            // Starting both values at 1 means the range always includes 1.
            var max = 1.0f;

            foreach (var target in targets)
            {
                var self = unit.power[target.type];
                var his = target.power[unit.type];
                // This is the unit's own power against the target divided by the target's power
                // against the unit. For example, 30 against 20 gives 1.5.
                var ratio = (float) self / his;
                iconRatios.Add(target.type, ratio);
                if (ratio < min)
                {
                    min = ratio;
                }
                if (ratio > max)
                {
                    max = ratio;
                }
            }
            
            foreach (var icon in icons)
            {
                // For battle units, the icon's type goes through the battle-to-defense map to find
                // the matching target key.
                var key = unit.clazz == "battle" ? Models.con.battleUnit2defenseUnit[icon.unitType] : icon.unitType;
                icon.SetRatio(iconRatios[key],min, max);
            }
        }
    }
}
