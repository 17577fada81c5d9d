/*
 * Fills the group profile header with the name, rank points, member count against the maximum,
 * profile text and logo. Init wraps this work so that an exception is logged along with the group
 * serialized to JSON instead of propagating. Fields set before the failure keep their new values.
 */
using System;
using drataVio.core;
using drataVio.models;
using drataVio.models.profiles;
using UnityEngine;
using UnityEngine.UI;

namespace prefabs.group
{
public class GroupProfileInfo : MonoBehaviour
{
    public Logo groupIcon;
    public Text groupName;
    public Text points;
    public Text memberCount;
    public Text maxMembers;
    public Text profileText;

    public void Init(IGroupProfileable group)
    {
        try
        {
            DoInit(group);
        }
        catch (Exception e)
        {
            Debug.LogException($"GroupProfileInfo::Init({group}) - group = {JsonHelper.Serialize(group)}", e);
        }
    }

    private void DoInit(IGroupProfileable group)
    {
        groupName.text = GroupHelpers.GroupText(group);
        points.text = group.rankPoints.ToString("N0");
        memberCount.text = group.members.Count.ToString("N0");
        maxMembers.text = drataVio.models.Group.MAX_MEMBERS.ToString("N0");

        // Blank or whitespace-only text shows an italic placeholder instead.
        if (group.profileText.Trim() != "")
        {
            profileText.text = group.profileText;
        }
        else
        {
            profileText.text = Models.i18n.Get("group.noProfileText").Italic();
        }

        profileText.alignment = TextAnchor.MiddleCenter;

        groupIcon.SetData(group, false);
    }
}
}
