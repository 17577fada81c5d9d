/*
 * Shared palette of opaque map colours, written as 0–255 Color32 values and converted to Color on
 * assignment. The region and happening display presets take their colours from here.
 */
using UnityEngine;

namespace drataVio.map {
	public static class MapColors {
		public static readonly Color defaultRegion = new Color32(43, 184, 44, 255);

		public static readonly Color currentRegion = new Color32(98, 211, 255, 255);
		public static readonly Color conqueredRegion = new Color32(36, 145, 210, 255);
		public static readonly Color outpostRegion = new Color32(30, 130, 30, 255);
		public static readonly Color conqueredOutpostRegion = new Color32(20, 100, 150, 255);

		/// <summary>
		/// Same RGB as conqueredRegion, conqueredSector and conqueredByGroup; each is a separate
		/// field, so changing one leaves the others as they are.
		/// </summary>
		public static readonly Color userRegion = new Color32(36, 145, 210, 255);

		public static readonly Color groupWarRegion = new Color32(222, 136, 0, 255);
		public static readonly Color freeSector = new Color32(157, 157, 157, 255);
		public static readonly Color battledSector = new Color32(52, 229, 126, 255);
		public static readonly Color conqueredSector = new Color32(36, 145, 210, 255);
		/// <summary>
		/// Same RGB as currentRegion.
		/// </summary>
		public static readonly Color conqueredByMe = new Color32(98, 211, 255, 255);
		public static readonly Color conqueredByGroup = new Color32(36, 145, 210, 255);
		/// <summary>
		/// Same RGB as happeningActive and challengeRegion.
		/// </summary>
		public static readonly Color conqueredByOpponent = new Color32(195, 95, 95, 255);

		public static readonly Color happeningDefault = new Color32(96, 96, 96, 255);
		public static readonly Color happeningWarmup = new Color32(164, 136, 0, 255);
		public static readonly Color happeningActive = new Color32(195, 95, 95, 255);
		public static readonly Color happeningCooldown = new Color32(45, 45, 45, 255);

        public static readonly Color challengeRegion = new Color32(195, 95, 95, 255);
    }
}
