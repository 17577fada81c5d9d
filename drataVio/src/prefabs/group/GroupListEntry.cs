/*
 * Row of the group search list showing a group's name text, boss, member count out of the maximum,
 * score and logo.
 */
namespace prefabs.group
{
public class GroupListEntry : InfiniteScroller<drataVio.core.actions.SearchGroup.GroupScoreProfile>.Entry
{
    public Logo logo;
    public UnityEngine.UI.Text groupText;
    public UnityEngine.UI.Text groupBoss;
    public UnityEngine.UI.Text groupMembers;
    public UnityEngine.UI.Text groupScore;

    public override void SetData(drataVio.core.actions.SearchGroup.GroupScoreProfile group)
    {
        groupText.text = drataVio.models.profiles.GroupHelpers.GroupText(group);
        groupBoss.text = drataVio.models.Models.i18n.Get("groupListBoss", "boss", group.bossName);
        groupMembers.text =
            drataVio.models.Models.i18n.Get("groupListMembers", "members", group.numMembers, "maxMembers", drataVio.models.Group.MAX_MEMBERS);
        // N0 adds group separators and no decimals, e.g. 12345 becomes 12,345 in English cultures.
        groupScore.text = group.score.ToString("N0");
        logo.SetData(group);
        // For the user's own group, the logo click is replaced so that it opens the group page on
        // the user's group without recording history.
        if (drataVio.models.profiles.GroupHelpers.IsMyGroup(group))
        {
            logo.button.onClick.RemoveAllListeners();
            logo.button.onClick.AddListener(() => Fullscreen.ShowIgnoringHistory<GroupPageController>(p => p.ShowMyGroup()));
        }
    }
}
}
