/*
 * Shows or hides the tracker and fills its objective slots from a quest. SetData pairs slots and
 * objectives by index up to the shorter count and hides leftover slots; objectives beyond the slot
 * count are not shown.
 */
using System;
using drataVio.models;
using UnityEngine;

namespace prefabs.info
{
    public class QuestTracker : MonoBehaviour
    {
        public QuestObjective[] objectives;

        public void Show()
        {
            gameObject.SetActive(true);
        }

        public void Hide()
        {
            gameObject.SetActive(false);
        }

        public void SetData(User.UserQuest quest)
        {
            int index = 0;
            for (int num = Math.Min(objectives.Length, quest.objectives.Length); index < num; index++)
            {
                objectives[index].SetData(quest.objectives[index]);
            }
            for (; index < objectives.Length; index++)
            {
                objectives[index].Hide();
            }
        }
    }
}
