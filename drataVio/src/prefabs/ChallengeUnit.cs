/*
 * Tints an enemy unit count by its ratio to the average: under 0.975 it goes from green toward
 * yellow, over 1.025 from yellow toward red, and otherwise it is white. For example, 5 against an
 * average of 10 is halfway between green and yellow.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace prefabs
{
	public class ChallengeUnit : MonoBehaviour
	{
		public Text unitNumText;
		public Image unitIconImage;

		public void SetData(Int32 num, Single avg)
		{
			unitNumText.text = num.ToString();
			var factor = num / avg;
			if (factor < 0.975f)
			{
				unitIconImage.color = Color.Lerp(Color.green, Color.yellow, factor);
			}
			else if (factor > 1.025f)
			{
				unitIconImage.color = Color.Lerp(Color.yellow, Color.red, factor - 1);
			}
			else
			{
				unitIconImage.color = Color.white;
			}
		}
	}
}
