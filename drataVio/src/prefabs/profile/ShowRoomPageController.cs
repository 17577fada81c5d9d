/*
 * Fullscreen page that shows the bike of the profile passed to Init.
 */
using drataVio.models.profiles;

namespace prefabs.profile {
	public class ShowRoomPageController : FullscreenWindow {
		public BikeImageController bike;
		private IUserProfileable _user;

		public void Init(IUserProfileable user) {
			_user = user;
			bike.SetBike(_user.bike);
		}
	}
}
