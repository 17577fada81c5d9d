/*
 * A switchable view that exposes its camera controller and active state.
 */
namespace scene {
	public interface IView {
		ACameraController GetCamera();

		bool IsActive();

		void SetActive(bool active);
	}
}
