/*
 * Drives a guide unit's animator from a State. It also maps a defense unit type to its offense
 * counterpart, passing any other type through unchanged.
 */
using drataVio.models;
using UnityEngine;

namespace prefabs.battleGuide
{
    public class BattleGuideUnit : MonoBehaviour
    {
        public enum State
        {
            Attacks,
            Die,
            Idle,
            Cheer
        }

        private static readonly int ANIMATOR_DEAD = Animator.StringToHash("IsDeath");
        private static readonly int ANIMATOR_SHOOTING = Animator.StringToHash("IsShooting");
        private static readonly int ANIMATOR_VICTORY = Animator.StringToHash("Victory");

        public Animator animator;

        public void UpdateAnimationState(State state)
        {
            // Both bools are written on every call, so a new state clears a previous shooting or
            // dead flag; Idle and Cheer leave both false.
            animator.SetBool(ANIMATOR_SHOOTING, state == State.Attacks);
            animator.SetBool(ANIMATOR_DEAD, state == State.Die);
            if (state == State.Cheer)
            {
                // Cheer also fires the victory trigger, once per call.
                animator.SetTrigger(ANIMATOR_VICTORY);
            }
        }

        // the guide has one chapter per unit pair, named after the offense unit
        public static string FindTypeByOffenseAndDefense(string unitType)
        {
            string battleUnit;
            return Models.con.defenseUnit2battleUnit.TryGetValue(unitType, out battleUnit) ? battleUnit : unitType;
        }
    }
}
