/*
 * Builds the visit page for one town decoration. It sizes the page to the decoration's wares and
 * creates one VisitDecorationWare row per ware key, handing each row the visited user and the
 * decoration.
 */
using System;
using drataVio.core.actions;
using drataVio.models;
using drataVio.models.profiles;
using UnityEngine;
using UnityEngine.UI;

using Action = System.Action;

namespace prefabs
{
	public class VisitDecorationPage : Page
	{
		public VisitDecorationWare warePrefab;
		public GameObject container;

		private IUserProfileable _user;
		private Constants.TownDecoration _decoration;

		public override string GetTitle()
		{
			return Models.i18n.Get("visitorList", "name", _decoration.GetName());
		}
		
		
		
		public void Init (IUserProfileable user, Constants.TownDecoration decoration)
		{
			_user = user;
			_decoration = decoration;
			
			var transf = transform as RectTransform;
			// The height is 400 per ware plus 10, so 3 wares give 1210. The width is kept.
			transf.sizeDelta = new Vector2(transf.sizeDelta.x, 400 * decoration.wares.Count + 10);
		    
			// The pooled adder is disposed when the using block ends, after every row has been
			// added to the container.
			using (var ms = drataVio.core.Pool.Adder<VisitDecorationWare>(warePrefab))
			{
				foreach (var wareType in decoration.wares.Keys)
				{
					ms.AddTo(container).Init(_user, _decoration, wareType);
				}
			}
		}
		
		
	}
}
