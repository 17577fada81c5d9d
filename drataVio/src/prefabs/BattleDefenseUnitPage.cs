/*
 * Sets which unit type holds one defense position, and how many of it. SetData must run first: it
 * stores the controller, the position and any unit already placed there, sizes the quantity
 * slider, then picks a unit. ChangeUnit is the one method that sets the selected unit and
 * refreshes the preview image, the selector buttons and the damage matrix. OnUnitButtonClick sends
 * clicks to it after rejecting types used at other positions. OnSaveSetupClick submits the
 * selected type and the truncated count, then closes the page.
 */
using System.Linq;
using battle.defense;
using drataVio.models;
using static drataVio.models.Constants;
using drataVio.models.types;
using prefabs.battleGuide;
using scene.audio;
using UnityEngine;
using UnityEngine.UI;

namespace prefabs
{
    public class BattleDefenseUnitPage : Page
    {
        public UnitSelector[] buttons;

        public Text positionEffectValue;

        public Text positionEffectInfo;

        public Image unitImage;

        public Slider slider;

        public InputField input;

        private BattleDefenseController _controller;

        private DefensePositionController _position;

        private battle.UnitController _unitController;

        private Unit _selectedUnit;

        public DamageMatrix damageMatrix;

        public void SetData(BattleDefenseController controller, DefensePositionController position,
            battle.UnitController unitController, int maxUnits)
        {
            _controller = controller;
            _position = position;
            _unitController = unitController;

            positionEffectValue.text = "+" + _position.con.effectValue + "%";
            positionEffectInfo.text = Models.i18n.Get("coverInfo", "num", _position.con.effectValue);

            // With no unit controller, the position counts as holding zero units.
            var unitAmount = _unitController ? unitController.model.amount : 0;
            // An occupied position may be emptied down to 0, while an empty one needs at least 1.
            // For example, 5 placed units and maxUnits 10 give a range of 0..15 starting at 5.
            // With nothing placed, the range is 1..10 starting at 1.
            slider.minValue = unitAmount > 0 ? 0 : 1;
            slider.maxValue = unitAmount + maxUnits;

            slider.value = unitAmount > 0 ? unitAmount : slider.minValue;
            input.text = slider.value.ToString();

            if (_unitController)
            {
                ChangeUnit(unitController.model.type);
                return;
            }

            foreach (var button in buttons)
            {
                // A type qualifies only if it is unlocked and not used at another position. The
                // loop does not stop at the first match, so the last qualifying button in array
                // order ends up selected.
                if (!controller.IsTypeAssigned(button.name) && Models.con.units[button.name].IsUnlocked())
                {
                    ChangeUnit(button.name);
                }
            }
        }

        public override string GetTitle()
        {
            return Models.i18n.Get("battlePosition") + ": " + (_position.con.position + 1);
        }

        public void OnUnitButtonClick(string unitType)
        {
            // Picking the type this position already holds is allowed even though the controller
            // counts it as assigned. Types assigned elsewhere are ignored.
            if (_unitController == null || _unitController.model.type != unitType)
            {
                if (_controller.IsTypeAssigned(unitType))
                {
                    return;
                }
            }
            Sound.BUTTON.Play();
            ChangeUnit(unitType);
        }

        public void OnHelpClick()
        {
            Sound.BUTTON.Play();
            Fullscreen.Show<BattleGuide>(p => p.ShowUnitChapter(_selectedUnit.type));
        }

        //----------------------------------------------
        // Local functions
        //----------------------------------------------

        private void ChangeUnit(string unitType)
        {
            var newUnit = Models.con.units[unitType];

            // A locked type returns before anything changes, so the previous selection and buttons
            // stay as they were.
            if (!newUnit.IsUnlocked())
            {
                return;
            }

            _selectedUnit = newUnit;

            var skin = Models.con.skinItems[Models.user.currentSkin];
            unitImage.sprite = _selectedUnit.GetSkinnedImage(skin);

            foreach (var button in buttons)
            {
                if (button.name == unitType)
                {
                    button.Select();
                }
                else
                {
                    button.Unselect();
                }

                // This runs after Select or Unselect because both overwrite the icon colour, which
                // would undo the dimming.
                if (!Models.con.units[button.name].IsUnlocked())
                {
                    button.Disable();
                }
            }

            damageMatrix.ShowWith(_selectedUnit);
        }

        //----------------------------------------------
        // UI functions
        //----------------------------------------------

        public void OnInputChange()
        {
            if (!string.IsNullOrEmpty(input.text) && float.TryParse(input.text, out var result))
            {
                slider.value = result;
            }
        }

        public void OnSliderChange()
        {
            input.text = slider.value.ToString();
        }

        public void OnSaveSetupClick()
        {
            Sound.BUTTON.Play();
            _controller.OnUnitPageSubmit(_position, _selectedUnit.type, (int) slider.value);
            Close();
        }
    }
}
