/*
 * Fills the marker's two labels with a region's localized target title and name.
 */
using drataVio.models;
using UnityEngine;
using UnityEngine.UI;

namespace drataVio.map {
	public sealed class RegionDetails : MonoBehaviour {
		public Text txtTarget;
		public Text txtRegion;
		
		public void SetRegion (ARegionController region) {
			// The region number is added only for regions within the map's iteration count.
			txtTarget.text = Models.i18n.Get ("map.targetRegion") + (region.regionID <= Map.ITERATIONS_PER_MAP ? " " + region.regionID.ToString ("N0") : "");
			txtRegion.text = Models.i18n.Get ("map.targetDetails", "name", Models.map.GetRegionName (region.regionID));
		}
	}
}
