/*
 * Drives the join-application controls on a group profile. Start opens a text field and stop
 * closes it. Submit sends the trimmed text as an application, and cancel withdraws a pending one.
 * Init sets the starting visibility from whether the user already has a group and from the group's
 * searching and applying flags. It also stores the group whose ID the later actions send. Submit
 * and cancel switch the controls only inside their actions' result callbacks.
 */
using System;
using drataVio;
using drataVio.core;
using drataVio.core.actions;
using drataVio.models;
using drataVio.models.profiles;
using scene.audio;
using UnityEngine;
using UnityEngine.UI;

namespace prefabs.group
{
public class GroupApplicationHandler : MonoBehaviour
{
    public Button applicationStart;
    public Button applicationStop;
    public Button applicationSubmit;
    public Button applicationCancel;
    public InputField applicationText;
    public Text noApplication;

    private IGroupProfileable _group;

    public void Init(IGroupProfileable group)
    {
        _group = group;

        // Start shows only to users without a group, for a group that is searching and not already
        // applied to. Otherwise cancel or the no-application note may show instead.
        applicationStart.SetActive(!Models.user.hasGroup && _group.searching && !_group.applying);
        applicationStop.SetActive(false);
        applicationSubmit.SetActive(false);
        applicationText.SetActive(false);
        applicationCancel.SetActive(_group.applying);
        noApplication.SetActive(!Models.user.hasGroup && !_group.searching);
    }

    public void OnStartApplicationClick()
    {
        Sound.BUTTON.Play();
        StartApplication();
    }

    public void OnStopApplicationClick()
    {
        Sound.BUTTON.Play();
        StopApplication();
    }

    public void OnSubmitApplicationClick()
    {
        // Returns silently here; the explanatory dialog is shown only from StartApplication.
        if (!Models.user.CanJoinGroup())
        {
            return;
        }

        Sound.BUTTON.Play();
        SubmitApplication();
    }

    public void OnCancelApplicationClick()
    {
        Sound.BUTTON.Play();
        CancelApplication();
    }

    #region Apply

    private void StartApplication()
    {
        if (!Models.user.CanJoinGroup())
        {
            Dialog.Ok(Models.i18n.Get("group.join.noChurchTitle"), Models.i18n.Get("group.join.noChurchMessage"));
            return;
        }

        // Clears any text left from an earlier attempt.
        applicationText.text = "";

        applicationStart.SetActive(false);
        applicationStop.SetActive(true);
        applicationSubmit.SetActive(true);
        applicationText.SetActive(true);
    }

    private void StopApplication()
    {
        applicationStart.SetActive(true);
        applicationStop.SetActive(false);
        applicationSubmit.SetActive(false);
        applicationText.SetActive(false);
    }

    private void SubmitApplication()
    {
        // The UI switches to the pending state with cancel visible only when the action's result
        // callback runs.
        new AddApplication(new ActionButton(applicationSubmit), _group.groupID, applicationText.text.Trim()).Run(a =>
        {
            applicationStop.SetActive(false);
            applicationSubmit.SetActive(false);
            applicationText.SetActive(false);
            applicationCancel.SetActive(true);
        });
    }

    private void CancelApplication()
    {
        new CancelApplication(new ActionButton(applicationCancel), _group.groupID).Run(a =>
        {
            // Start reappears after a completed cancel so the user can apply again.
            applicationStart.SetActive(true);
            applicationCancel.SetActive(false);
        });
    }

    #endregion
}
}
