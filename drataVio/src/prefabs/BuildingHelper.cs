/*
 * Decides how a building upgrade click is carried out. If an upgrade is already running, the
 * player is asked to confirm coins to finish it. Otherwise the coin price of the missing resources
 * is added to the coins from the town's job check. A positive total opens a buy-and-start
 * confirmation, and a total of zero starts the upgrade directly.
 */
using UnityEngine.UI;

using drataVio.core;
using drataVio.core.actions;
using drataVio.models;

using scene.audio;

namespace prefabs
{
    public static class BuildingHelper
    {
        public static void HandleUpgrade(UpgradeButton2 btnUpgrade, Town.Building model)
        {
            HandleUpgrade(btnUpgrade.button, model);
        }

        public static void HandleUpgrade(Button btnUpgrade, Town.Building model)
        {
            // Ignores clicks on a disabled or inactive button.
            if (!btnUpgrade.interactable
                || !btnUpgrade.gameObject.activeSelf)
            {
                return;
            }

            Sound.BUTTON.Play();

            Town.NextEntry nextBuilding = model.GetNext();

            // A running upgrade is offered for completion with coins instead of starting a new
            // one.
            if (nextBuilding != null)
            {
                Dialog.ConfirmBuy(nextBuilding.GetCompletionCoins(), new FinishNext(new ActionButton(btnUpgrade), nextBuilding.nextID));
                return;
            }

            int checkAndStartPrice = BuyAndStart.GetCoinsForCost(model.upgradeCosts);
            int checkAndCompletePrice = Models.town.GetJobCoins();
            // For example, 20 coins for missing money plus 5 job coins confirms 25 coins; if both
            // are 0, no dialog is shown.
            int totalPrice = checkAndStartPrice + checkAndCompletePrice;

            if (totalPrice > 0)
            {
                string title = Models.i18n.Get("buyAndStart.building.title");
                string text = string.Empty;

                if (checkAndCompletePrice > 0)
                {
                    text = Models.i18n.Get("buyAndStart.building.job");
                }

                // Puts the resource sentence before the job sentence, then appends the price line.
                if (checkAndStartPrice > 0)
                {
                    int missingTownWares = model.upgradeCosts.money - Models.town.wares.money;
                    text = Models.i18n.Get("buyAndStart.building.resources", "num", missingTownWares.ToString("N0")) + " " + text;
                }

                text += "\n" + Models.i18n.Get("buy.confirm.text", "price", totalPrice.ToString("N0"));

                Dialog.ConfirmBuy(totalPrice, new BuyAndStartBuilding(new ActionButton(btnUpgrade), model, totalPrice), title, text);
            }
            else
            {
                new UpgradeBuilding(new ActionButton(btnUpgrade), model).Run();
            }
        }
    }
}
