/*
 * Builds a group's member list: members sorted by rank then name, followed by applicants sorted by
 * name. For another group, applicants are added only when the object is a Group, and member rows
 * get no editor delegate. For the user's own group, each member row opens the member page on
 * click.
 */
using System.Linq;
using drataVio.core;
using drataVio.core.actions;
using drataVio.models;
using drataVio.models.profiles;
using UnityEngine;

namespace prefabs.group
{
public class GroupMembersInfo : MonoBehaviour
{
    public GroupMember memberPrefab;
    public GameObject membersContainer;

    public void InitForOtherGroups(IGroupProfileable group)
    {
        using (var adder = Pool.Adder(memberPrefab))
        {
            foreach (var m in group.members.Values.OrderBy(m => m.groupRank).ThenBy(m => m.name))
            {
                adder.AddTo(membersContainer).Init(group, m);
            }

            if (group is Group)
            {
                foreach (var a in (group as Group).applicants.OrderBy(a => a.name))
                {
                    adder.AddTo(membersContainer).Init(group as Group, a);
                }
            }
        }
    }

    public void InitForMyGroup()
    {
        using (var adder = Pool.Adder(memberPrefab))
        {
            foreach (var member in Models.group.members.Values.OrderBy(m => m.groupRank).ThenBy(m => m.name))
            {
                // The selected member is passed to the member page's Init when that fullscreen
                // page is shown.
                adder.AddTo(membersContainer).Init(Models.group, member, selected =>
                    Fullscreen.Show<GroupMemberPageController>(p => p.Init(selected)));
            }

            foreach (var applicant in Models.group.applicants.OrderBy(a => a.name))
            {
                adder.AddTo(membersContainer).Init(Models.group, applicant);
            }
        }
    }
}
}
