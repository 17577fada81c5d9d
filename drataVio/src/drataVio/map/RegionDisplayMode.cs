/*
 * Fixed set of region colour presets built from MapColors.
 */
using UnityEngine;

namespace drataVio.map {

	public sealed class RegionDisplayMode {

		public static readonly RegionDisplayMode DEFAULT = new RegionDisplayMode { color = MapColors.defaultRegion };
		public static readonly RegionDisplayMode CONQUERED = new RegionDisplayMode { color = MapColors.conqueredRegion };
		public static readonly RegionDisplayMode CONQUERED_OUTPOST = new RegionDisplayMode { color = MapColors.conqueredOutpostRegion };
		public static readonly RegionDisplayMode OUTPOST = new RegionDisplayMode { color = MapColors.outpostRegion };
		public static readonly RegionDisplayMode CURRENT = new RegionDisplayMode { color = MapColors.currentRegion };

		/// <summary>
		/// The private setter lets only this class set the colour, so the five static presets are
		/// the only instances with a non-default colour.
		/// </summary>
		public Color color { get; private set; }
	}

}
