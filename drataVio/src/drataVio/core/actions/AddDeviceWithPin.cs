/*
 * Sends a PIN to addDeviceWithPin as a button-bound user action, expecting a DefaultResult.
 */
using drataVio.core.components;

namespace drataVio.core.actions {
  public class AddDeviceWithPin : AbstractUserAction<DefaultResult> {


    public AddDeviceWithPin(ActionButton button, string pin) : base("addDeviceWithPin", button) {

      AddField("pin", pin);
    }
  }
}
