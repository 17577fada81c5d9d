/*
 * Shop product bought once and then collected from over a period: duration is in seconds, dtBought
 * marks the purchase and dtNextCollection the next allowed collection. The description switches
 * from the offer text to a collectible text once collection is due.
 */
using System.Text;

namespace drataVio.models.payment
{

public class PaymentProductCollectionModel : PaymentProductModel {
	public int duration;
	public int coinsInstant;
	public int coinsPerCollect;
	public System.DateTime? dtBought;
	public System.DateTime? dtNextCollection;

	public int GetDaysLeft() {
		// Whole days left, e.g. duration 604800 bought 2.5 days ago gives 4; 0 when not bought.
		return dtBought.HasValue ? (System.TimeSpan.FromSeconds(duration) - (App.ServerNow - dtBought.Value)).Days : 0;
	}

	public bool IsBought() {
		return dtBought.HasValue;
	}

	public bool IsCollectible() {
		// .Value needs dtNextCollection set whenever dtBought is.
		return IsBought() && dtNextCollection.Value <= App.ServerNow;
	}

	public override string GetTitle() {
		// Seconds are turned into whole days, e.g. 604800 gives 7.
		return Models.i18n.Get("payment_collection_title", "days", duration/86400);
	}

	public override string GetDescription(int bonus) {
		StringBuilder desc = new StringBuilder();

		if (IsCollectible()) {
			desc.Append(Models.i18n.Get("shop_collectible_description", "coinsPerCollect", coinsPerCollect, "days", GetDaysLeft()));
		}
		else {
			desc.Append(Models.i18n.Get("shop_collection_description", "coinsInstant", coinsInstant, "coinsPerCollect", coinsPerCollect, "days", duration/86400));
		}

		return desc.ToString();
	}
}

}
