/*
 * Colours a member badge from a dotted group image string and sets its localized rank label.
 */
using drataVio.models;
using UnityEngine;
using UnityEngine.UI;

namespace prefabs.group
{
public class GroupMemberBadge : MonoBehaviour
{
    public Text txtRank;
    public Image bgImage;
    public Image frameImage;
    public Color[] colors;

    public void SetColor(string groupImage)
    {
        // Expects three dot-separated parts holding 1-based colour indices. The second part picks
        // the background and the third the frame and text, e.g. x.2.5 gives colors[1] and
        // colors[4]. Strings with any other number of parts are ignored.
        var tokens = groupImage.Split('.');
        if (tokens.Length == 3)
        {
            var frameId = int.Parse(tokens[2]) - 1;
            txtRank.color = colors[frameId];
            frameImage.color = colors[frameId];

            var colorId = int.Parse(tokens[1]) - 1;
            bgImage.color = colors[colorId];
        }
    }

    public void SetRank(int groupRank)
    {
        txtRank.text = Models.i18n.Get("group.rank." + groupRank);
    }
}
}
