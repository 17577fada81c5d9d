/*
 * Fills one row of a group's member list for either a member or an applicant. Both public Init
 * overloads hand off to a private Init that sets name, rank, icons, status and the action button.
 * Members get a callback that forwards to an optional editor delegate. Applicants get a dialog
 * whose options depend on free slots and an ongoing group war. The status index (0 online, 1
 * offline, 2 applicant) selects the status icon and which button rules apply.
 */
using drataVio;
using drataVio.core;
using drataVio.core.actions;
using drataVio.models;
using drataVio.models.profiles;
using scene.audio;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace prefabs.group
{
public class GroupMember : MonoBehaviour
{
    public Image rankIcon;
    public Logo userIcon;
    public Image memberStatus;
    public Text memberName;
    public Text memberRank;
    public Button memberAction;
    public Image memberActionIcon;
    public Sprite editIcon;
    public Sprite viewIcon;

    private IUserProfile _model;

    public delegate void ShowMemberEditorDelegate(Group.Member member);

    public void Init(IGroupProfileable group, Group.Member member, ShowMemberEditorDelegate showMemberEditorDelegate = null)
    {
        _model = member;

        // This callback is non-null even without a delegate, so the action button can still show
        // in the user's own group; a click then does nothing.
        var callback = new UnityAction(() =>
        {
            if (showMemberEditorDelegate != null)
                showMemberEditorDelegate(member);
        });

        // The rank label key is built from the numeric rank, e.g. rank 2 gives group.rank.2.
        var rankText = Models.i18n.Get($"group.rank.{member.groupRank}");

        Init(group, _model, rankText, member.online ? 0 : 1, callback);
    }

    public void Init(Group group, Group.Applicant applicant)
    {
        _model = applicant;

        UnityAction callback;

        // With free slots the viewer may accept or reject, unless a group war is running, in which
        // case only an explanation appears. A full group allows rejection only.
        if (group.numMembers < drataVio.models.Group.MAX_MEMBERS)
        {
            if (group.groupWar != null)
            {
                callback = () =>
                {
                    var message = Models.i18n.Get("group.application.error.groupWar", "name", _model.name);
                    Dialog.Ok(Models.i18n.Get("group.application.title", "name", _model.name), message);
                };
            }
            else
            {
                callback = () => Dialog.Show(Models.i18n.Get("group.application.title", "name", _model.name),
                    applicant.message,
                    Models.i18n.Get("group.applicant.accept"), () =>
                        new AddMember(new ActionButton(memberAction), _model.userID).Run(),
                    Models.i18n.Get("group.applicant.reject"), () =>
                        new RejectApplication(new ActionButton(memberAction), _model.userID).Run());
            }
        }
        else
        {
            callback = () => Dialog.Show(Models.i18n.Get("group.application.title", "name", _model.name),
                applicant.message,
                Models.i18n.Get("group.applicant.reject"), () =>
                    new RejectApplication(new ActionButton(memberAction), _model.userID).Run());
        }

        var rankText = Models.i18n.Get("group.applicant");

        Init(group, _model, rankText, 2, callback);
    }

    private void Init(IGroupProfileable group, IUserProfile model, string rankText, int status, UnityAction actionCallback)
    {
        memberName.text = model.name;
        memberRank.text = rankText;
        rankIcon.sprite = Models.con.GetRankSprite(model.rank);
        userIcon.SetData(model);

        var isMyGroup = GroupHelpers.IsMyGroup(group);

        // Status icons appear only when viewing the user's own group.
        if (isMyGroup)
        {
            memberStatus.gameObject.SetActive(true);
            memberStatus.sprite = Models.con.groupMemberStatusIcons[status];
        }
        else
        {
            memberStatus.gameObject.SetActive(false);
        }

        var hasEditRights = isMyGroup && Models.group.HasUserRight(Group.Rights.EDIT_MEMBER);

        // For members, the button shows in the own group, with the edit icon for oneself or with
        // edit rights and the view icon otherwise. For applicants, it needs edit rights and always
        // uses the edit icon.
        if (status <= 1)
        {
            memberAction.gameObject.SetActive(isMyGroup && actionCallback != null);
            memberActionIcon.sprite = UserHelpers.IsMyUser(model) || hasEditRights ? editIcon : viewIcon;
        }
        else
        {
            memberAction.gameObject.SetActive(hasEditRights && actionCallback != null);
            memberActionIcon.sprite = editIcon;
        }

        var button = memberAction.GetComponent<Button>();
        // Listeners are cleared so a reused row does not keep an earlier callback.
        button.onClick.RemoveAllListeners();
        if (actionCallback != null)
            button.onClick.AddListener(() =>
            {
                Sound.BUTTON.Play();
                actionCallback();
            });
    }

    public void ShowProfile()
    {
        // Opens the profile of whichever member or applicant the row was last set up for.
        UserHelpers.DisplayProfile(_model);
    }
}
}
