/*
 * Groups Unity UI buttons and UpgradeButton2 controls so an action can toggle their interactable
 * state together.
 */
using prefabs;
using UnityEngine.UI;

namespace drataVio.core.actions
{
    public class ActionButton
    {
        private readonly Button[] _buttons;
        private readonly UpgradeButton2[] _upgradeButton2s;

        public ActionButton(params Button[] buttons)
        {
            _buttons = buttons;
            // Each constructor leaves the unused array empty rather than null, so DisableButton
            // and EnableButton can loop over both without checks; the parameterless one serves
            // actions with nothing to lock.
            _upgradeButton2s = new UpgradeButton2[0];
        }

        public ActionButton(params UpgradeButton2[] upgradeButton2s)
        {
            _upgradeButton2s = upgradeButton2s;
            _buttons = new Button[0];
        }

        public ActionButton()
        {
            _upgradeButton2s = new UpgradeButton2[0];
            _buttons = new Button[0];
        }

        public void DisableButton()
        {
            // Only interactable changes; visibility is left untouched.
            foreach (var button in _buttons)
            {
                button.interactable = false;
            }
            foreach (var button in _upgradeButton2s)
            {
                button.interactable = false;
            }
        }

        public void EnableButton()
        {
            foreach (var button in _buttons)
            {
                button.interactable = true;
            }
            foreach (var button in _upgradeButton2s)
            {
                button.interactable = true;
            }
        }

    }
}
