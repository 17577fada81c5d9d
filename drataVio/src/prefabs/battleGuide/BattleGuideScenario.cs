/*
 * Builds a guide chapter for a unit or building type, fresh on each call. A type with no defense
 * counterpart in the con gets a one-step building chapter. Any other type gets a two-step unit
 * chapter: an intro screen, then a 3D demo fight whose outcome comes from the two units' power
 * against each other.
 */
using drataVio.models;

namespace prefabs.battleGuide
{
    // the scripted guide: a unit chapter shows the unit, then a demo fight against its defense counterpart
    public static class BattleGuideScenario
    {
        /// <summary>
        /// Each side of the demo fight fields this many units.
        /// </summary>
        private const int NUM_UNITS = 3;

        public sealed class Unit
        {
            public string type;
            public int num;
            /// <summary>
            /// How many of the num units are shown dying in the demo.
            /// </summary>
            public int die;
        }

        public sealed class Chapter
        {
            public string clazz;
            public string type;
            public Step[] steps;

            public sealed class Step
            {
                /// <summary>
                /// Set only by the unit constructor; such steps carry units in place of a screen
                /// name, so their screen stays null.
                /// </summary>
                public bool Is3D;
                public string text;
                public string screen;
                private Unit _unit;
                private Unit _enemy;

                public Step(string text, string screen)
                {
                    this.text = text;
                    this.screen = screen;
                }

                public Step(string text, Unit unit, Unit enemy)
                {
                    this.text = text;
                    Is3D = true;
                    _unit = unit;
                    _enemy = enemy;
                }

                public Unit GetUnit()
                {
                    return _unit;
                }

                public Unit GetEnemy()
                {
                    return _enemy;
                }
            }
        }

        public static Chapter FindChapter(string type)
        {
            string enemyType;
            // No entry in battleUnit2defenseUnit means a building: one step whose text key ends in
            // ".1" and whose screen is the type itself.
            if (!Models.con.battleUnit2defenseUnit.TryGetValue(type, out enemyType))
            {
                return new Chapter
                {
                    clazz = "building", type = type,
                    steps = new[] {new Chapter.Step("battleGuide." + type + ".1", type)}
                };
            }

            // A tie goes to the offense unit. Example: with power 5 each way, wins is true, so the
            // type loses 1 of its 3 units and the enemy loses all 3.
            bool wins = Models.con.units[type].power[enemyType] >= Models.con.units[enemyType].power[type];
            return new Chapter
            {
                clazz = "unit", type = type,
                steps = new[]
                {
                    new Chapter.Step("battleGuide." + type + ".1", "unit"),
                    new Chapter.Step("battleGuide." + type + ".2",
                        new Unit {type = type, num = NUM_UNITS, die = wins ? 1 : NUM_UNITS},
                        new Unit {type = enemyType, num = NUM_UNITS, die = wins ? NUM_UNITS : 1})
                }
            };
        }
    }
}
