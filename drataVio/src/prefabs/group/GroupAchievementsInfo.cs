/*
 * Fills a container with one achievement icon per entry of a group's achievements, passing each
 * its ID and stage.
 */
using drataVio.core;
using drataVio.models.profiles;
using UnityEngine;

namespace prefabs.group
{
public class GroupAchievementsInfo : MonoBehaviour
{
    public GroupAchievement acvPrefab;
    public GameObject acvContainer;

    public void Init(IGroupProfileable group)
    {
        using (var adder = Pool.Adder(acvPrefab))
        {
            foreach (var achievement in group.achievements)
            {
                adder.AddTo(acvContainer).Init(achievement.acvID, achievement.stage);
            }
        }
    }
}
}
