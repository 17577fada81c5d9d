/*
 * Sends the chosen bike item set and coin price as one JSON params field, then reports a coin
 * spend event per newly bought item after success.
 */
using drataVio.models;
using static drataVio.models.Constants;
using System.Linq;

namespace drataVio.core.actions {
	
	public sealed class SetBikeItems : AbstractUserAction<DefaultResult> {
		
		readonly int[] _boughtItems;
		
		public SetBikeItems(ActionButton button, int[] bikeItems, int coinPrice) : base("setBikeItems", button) {
      AddField("params", JsonHelper.Serialize(new {bikeItems, coinPrice}));
			// Worked out at construction, before the user's items change: requested ids not
			// already owned, deduplicated by Except, so [2,4,4] with 4 owned gives [2].
			_boughtItems = bikeItems.Except(Models.user.bikeItems.Keys).ToArray();
		}

		/// <summary>
		/// Prices come from the catalog in Models.con, one event pair per id kept above.
		/// </summary>
		protected override void OnSuccess(DefaultResult result) {
			foreach (int boughtItem in _boughtItems) {
				BikeItem bikeItem = Models.con.bikeItems[boughtItem];
				FirebaseHelper.FireSpendVirtualCurrency("coin", bikeItem.price, "bikeItem", boughtItem.ToString());
				FacebookHelper.FireSpendVirtualCurrencyCoin(bikeItem.price,"bikeItem",boughtItem.ToString());
			}
		}
	}
}
