/*
 * Shows one group achievement icon, dimmed until a stage is reached. On click it opens a dialog
 * with the title and description for the stored stage.
 */
using drataVio.models;
using UnityEngine;
using UnityEngine.UI;

namespace prefabs.group
{
public class GroupAchievement : MonoBehaviour
{
    public Image image;
    public CanvasGroup canvasGroup;

    private int _acvID;
    private int _stage;

    public void Init(int acvID, int stage = 0)
    {
        _acvID = acvID;
        _stage = stage;
        image.sprite = scene.ResourceHolder.achievementsNamed[acvID];
        // Stage 0 means not yet earned, so the icon is drawn at 0.35 alpha instead of fully
        // opaque.
        canvasGroup.alpha = stage > 0 ? 1f : 0.35f;
    }

    public void OnClick()
    {
        var achievement = Models.con.achievements[_acvID];
        Dialog.Show(achievement.GetTitle(_stage), achievement.GetDescription(_stage), Models.i18n.Get("close"));
    }
}
}
