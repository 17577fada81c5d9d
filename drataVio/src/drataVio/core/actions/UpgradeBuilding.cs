/*
 * Upgrades a building by type and, on success, reports the money spent to both analytics helpers,
 * tagged with the building's level as a string.
 */
using System.Collections.Generic;
using drataVio.models;
using static drataVio.models.Town;

namespace drataVio.core.actions {
	public sealed class UpgradeBuilding : AbstractUserAction<DefaultResult> {
		/// <summary>
		/// Kept so OnSuccess can read costs and level when the result arrives, not when the action
		/// is built.
		/// </summary>
		private readonly Building _building;
		
		public UpgradeBuilding(ActionButton button, Building building) : base("upgradeBuilding", button) {
			_building = building;
			AddField("type", building.type);
		}

		protected override void OnSuccess(DefaultResult result) {
			FirebaseHelper.FireSpendVirtualCurrency("money", _building.upgradeCosts.money, "upgradeBuilding", _building.type, new Dictionary<string, string> {
				{ "level", _building.level.ToString() }
			});
			FacebookHelper.FireSpendVirtualCurrencyMoney(_building.upgradeCosts.money,"upgradeBuilding",_building.type, new Dictionary<string, object> {
				{ "level", _building.level.ToString() }
			});
		}
	}
}
