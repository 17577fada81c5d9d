/*
 * Sends the chosen avatar item set and coin price as one JSON params field, then reports a coin
 * spend event per newly bought item after success.
 */
using drataVio.models;
using static drataVio.models.Constants;
using System.Linq;

namespace drataVio.core.actions {
	
	public sealed class SetAvatarItems : AbstractUserAction<DefaultResult> {
		
		readonly int[] _boughtItems;
		
		public SetAvatarItems(ActionButton button, int[] avatarItems, int coinPrice) : base("setAvatarItems", button) {
      AddField("params", JsonHelper.Serialize(new {avatarItems, coinPrice}));
			// Worked out at construction, before the user's items change: requested ids not
			// already owned, deduplicated by Except, so [3,5,5] with 5 owned gives [3].
			_boughtItems = avatarItems.Except(Models.user.avatarItems.Keys).ToArray();
		}

		/// <summary>
		/// Prices come from the catalog in Models.con, one event pair per id kept above.
		/// </summary>
		protected override void OnSuccess(DefaultResult result) {
			foreach (int boughtItem in _boughtItems) {
				AvatarItem avatarItem = Models.con.avatarItems[boughtItem];
				FirebaseHelper.FireSpendVirtualCurrency("coin", avatarItem.price, "avatarItem", boughtItem.ToString());
				FacebookHelper.FireSpendVirtualCurrencyCoin(avatarItem.price,"avatarItem",boughtItem.ToString());
			}
		}
	}
}
