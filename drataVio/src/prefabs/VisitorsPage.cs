/*
 * Loads and shows who visited a decoration. Init shows only the loading hint, asks the server for
 * visitors, and then shows either the no-data hint or the filled scroller.
 */
using System;
using drataVio.core;
using drataVio.core.actions;
using drataVio.models;
using drataVio.models.profiles;
using UnityEngine;
using UnityEngine.UI;

using Action = System.Action;

namespace prefabs
{
	public class VisitorsPage : Page
	{
		public VisitorsScroller scroller;
		public GameObject loadingHint;
		public GameObject noDataHint;

		private Constants.TownDecoration _decoration;

		public override string GetTitle()
		{
			return Models.i18n.Get("visitorList", "name", _decoration.GetName());
		}
		
		
		
		public void Init (Constants.TownDecoration decoration)
		{
			_decoration = decoration;
			// The decoration is handed to the scroller so that its entries can read it in their
			// Init.
			scroller.townDecoration = _decoration;

			loadingHint.SetActive(true);
			scroller.SetActive(false);
			noDataHint.SetActive(false);

			new GetVisitors(_decoration.id).Run(result =>
			{
				loadingHint.SetActive(false);
				
				// With zero visitors, only the no-data hint is shown and the scroller stays
				// hidden.
				if ( result.visitors.Length == 0 ) {
					noDataHint.SetActive(true);
					return;
				}

				scroller.SetData(result.visitors);
				scroller.SetActive(true);
			});
		}
		
	}
}
