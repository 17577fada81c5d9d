/*
 * Shop product with bags; its description lists coins and bag count, then one line per reward.
 */
using models.types;
using System.Text;

namespace drataVio.models.payment
{

public class PaymentProductWithBagsModel : PaymentProductModel {
	public int bagNum;
	public Reward[] products;

	public override string GetDescription(int bonus) {
		StringBuilder desc = new StringBuilder();

		desc.Append(Models.i18n.Get("bagDetailsLabel", "coins", coins, "bags", bagNum));
		foreach(Reward reward in products) {
			desc.AppendLine().Append(ToLocalizedString(reward));
		}

		return desc.ToString();
	}

	static string ToLocalizedString(Reward reward) {
		// Resources show amount and caption only; other rewards also show their class, amounts
		// using N0 group separators.
		if (reward.clazz == "resource") {
			return reward.amount.ToString("N0") + " x " + reward.GetCaption();
		}

		return reward.amount.ToString("N0") + " x " + reward.GetClass() + ": " + reward.GetCaption();
	}
}

}
