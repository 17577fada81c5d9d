/*
 * Asks via HTTP GET whether a username is taken; the reply reports whether the name exists,
 * whether credentials exist, and a uniquePrefix flag.
 */
using drataVio.core.components;

namespace drataVio.core.actions {
  public class CheckNameExists : AbstractUserAction<CheckNameExists.CheckNameExistsResult> {
    public class CheckNameExistsResult : AResult {
      public bool nameExists;
      public bool credentialsExist;
      public bool uniquePrefix;
    }

    public CheckNameExists(ActionButton button, string username) : base("checkNameExists", button, HttpMethod.Get) {

      AddField("name", username);
    }
  }
}
