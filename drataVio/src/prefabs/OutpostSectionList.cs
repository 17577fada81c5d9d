/*
 * Lists transport reports. Each Refresh shows a loading hint, requests the transports, and then
 * shows either the scroller or a no-data hint.
 */
using drataVio.core;
using drataVio.core.actions;

namespace prefabs
{
	public class OutpostSectionList : AOutpostSection
	{
		public TransportScroller transportScroller;
		public UnityEngine.GameObject loadingHint;
		public UnityEngine.GameObject noDataHint;

		protected override void Refresh ()
		{
			loadingHint.SetActive (true);
			transportScroller.SetActive (false);
			noDataHint.SetActive (false);
            
			var action = new GetTransports ();
			action.Run (result => {
				loadingHint.SetActive (false);
				// An empty result keeps the scroller hidden and shows only the no-data hint.
				if (result.transports.Length == 0) {
					noDataHint.SetActive (true);
					return;
				}

				transportScroller.SetData (result.transports);
				transportScroller.SetActive (true);
			});
		}
	}
}
