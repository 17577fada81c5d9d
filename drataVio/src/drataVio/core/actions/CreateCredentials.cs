/*
 * Sends an email and password to createCredentials from a button-bound action, expecting a
 * DefaultResult reply.
 */
using drataVio.core.components;
using drataVio.models;

namespace drataVio.core.actions {
  public class CreateCredentials : AbstractUserAction<DefaultResult> {

    public CreateCredentials(ActionButton button, string email, string password) : base("createCredentials", button) {

      AddField("email", email);
      AddField("password", password);
    }

  }
}
