/*
 * Button-bound action with no fields beyond its name.
 */
namespace drataVio.core.actions {
	
	public sealed class UnregisterFromGroupWar : AbstractUserAction<DefaultResult> {
		
		public UnregisterFromGroupWar(ActionButton button) : base("unregisterFromGroupWar", button) {
		}
	}
}
