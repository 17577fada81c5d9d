/*
 * Draws the avatar preview for a slot-to-item selection. It uses sex-specific layout positions,
 * one image id per slot in ALL_SLOTS order with 0 for empty slots, and the user's badge.
 */
using System.Collections.Generic;
using System.Linq;
using drataVio.models;
using drataVio.models.adt;
using static drataVio.models.Constants;
using drataVio.models.types;
using prefabs.group;
using UnityEngine;
using UnityEngine.UI;

namespace prefabs.profile
{
  public class PreviewImageController : AbstractAvatarImage
  {
    public GroupMemberBadge badge;

    public void SetData(Dictionary<Slot, drataVio.models.Constants.AvatarItem> actives)
    {
      drataVio.models.Constants.AvatarItem ai;
      SetAllPositions(actives[Slot.avatar].sex == drataVio.models.types.AvatarItem.Sex.male ? AvatarItemPositions.male : AvatarItemPositions.female);
      SetAllImages(Slot.ALL_SLOTS.Select(v => actives.TryGetValue(v, out ai) ? ai.id : 0).ToArray());
      SetBadge(badge, Models.user);
    }
  }
}
