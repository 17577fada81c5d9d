using prefabs;
using drataVio.models;
using UnityEngine;

namespace drataVio.map {
	public class OutpostRegionController : RegionController {

		public RobberyIcon robberyIcon;
	}
}
