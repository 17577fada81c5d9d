/*
 * Infinite scroller of visitor entries. It also carries the decoration that each VisitorEntry
 * reads in Init.
 */
using drataVio.core;
using drataVio.core.actions;
using drataVio.models;
using UnityEngine;
using UnityEngine.UI;

namespace prefabs
{
	public class VisitorsScroller : InfiniteScroller<GetVisitors.VisitorEntry>
	{
		public Constants.TownDecoration townDecoration { get; set; }
	}
}
