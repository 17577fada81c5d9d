/*
 * Creates a group by sending its name, tag, profile text and image to createGroup, with a
 * DefaultResult reply.
 */
using drataVio.core.components;

namespace drataVio.core.actions {
  public sealed class CreateGroup : AbstractUserAction<DefaultResult> {

    public CreateGroup(ActionButton button, string name, string tag, string profileText, string image)
      : base("createGroup", button) {

      AddField("name", name);
      AddField("tag", tag);
      AddField("profileText", profileText);
      AddField("image", image);
    }

  }
}
