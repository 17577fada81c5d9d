/*
 * Lets the player choose how many of one booster to buy and shows what that costs in coins.
 * SetData must run first, because it stores the controller and booster that every other member
 * reads and then seeds the quantity at 1. The slider and the input field mirror each other through
 * OnInputChange and OnSliderChange, and each of them recomputes the cost. OnBuyBoosterClick passes
 * the submit button, the booster and the chosen count back to the controller.
 */
using drataVio.models;
using static drataVio.models.Constants;
using scene.audio;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

namespace prefabs
{
    public class BattleBoosterPage : Page
    {
        public Text description;

        public Image boosterIcon;

        public Text coinAmount;

        public InputField input;

        public Slider slider;

        public Button btnSubmit;

        private BoosterController _controller;

        private BoosterItem _booster;

        public  void SetData(BoosterController controller, BoosterItem booster) 
        {
            _controller = controller;
            _booster = booster;

            description.text = _booster.description;
            boosterIcon.sprite = booster.icon;
            
            slider.value = 1;
            // Brings the input text and the cost label in line with the seeded quantity of 1.
            OnSliderChange();
        }
        
        public override string GetTitle()
        {
            return _booster.title;
        }
        
        //----------------------------------------------
        // UI functions
        //----------------------------------------------
        
        public void OnInputChange()
        {
            if (!string.IsNullOrEmpty(input.text) && float.TryParse(input.text, out var result))
            {
                slider.value = result;
                UpdateCoins();
            }
        }

        public void OnSliderChange()
        {
            input.text = slider.value.ToString();
            UpdateCoins();
        }

        private void UpdateCoins()
        {
            // The quantity is truncated to an int before multiplying. For example, coin 50 with a
            // slider value of 3.7 gives "150".
            coinAmount.text = (_booster.coin * (int) slider.value).ToString();
        }

        public void OnBuyBoosterClick()
        {
            Sound.BUTTON.Play();
            
            _controller.OnBoosterPageSubmit(btnSubmit, _booster, (int) slider.value);
        }
    }
}
