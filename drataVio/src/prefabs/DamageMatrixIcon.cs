/*
 * Colours one unit icon and labels it with a damage ratio. Below parity it runs red to yellow,
 * above parity yellow to green, and exactly 1 shows white.
 */
using UnityEngine;
using UnityEngine.UI;

namespace prefabs
{
    public class DamageMatrixIcon: MonoBehaviour
    {
        public string unitType;
        public Image unitIcon;
        public Text ratioText;


        public void SetRatio(float ratio, float min, float max)
        {
            if (ratio < 1.0f)
            {
                unitIcon.color = Color.Lerp(Color.red, Color.yellow, ratio - min);
                // The label is shown inverted, so a ratio of 0.5 reads "1 : 2.0".
                ratioText.text = "1 : " + (1 / ratio).ToString("N1");
                return;
            }
            if (ratio > 1.0f)
            {
                // Ratio 1.5 with max 2 gives t = 0.5, halfway from yellow to green. Here max is at
                // least the ratio, so the divisor is never zero.
                unitIcon.color = Color.Lerp(Color.yellow, Color.green, (ratio - 1)/ (max - 1) );
                ratioText.text = ratio.ToString("N1") + " : 1" ;
                return;
            }
            unitIcon.color = Color.white;
            ratioText.text = "1 : 1" ;
        }
    }
}
