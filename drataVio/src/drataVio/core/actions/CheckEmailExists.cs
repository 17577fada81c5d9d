/*
 * Asks via HTTP GET whether an email is already registered; the reply carries emailExists and
 * uniquePrefix flags.
 */
using drataVio.core.components;

namespace drataVio.core.actions {
  public class CheckEmailExists : AbstractUserAction<CheckEmailExists.Result> {

    public class Result : AResult {
      public bool emailExists;
      public bool uniquePrefix;
    }

    public CheckEmailExists(ActionButton button, string email) : base("checkEmailExists", button, HttpMethod.Get) {

      AddField("email", email);

    }
  }
}
