/*
 * Shows a group's war totals, wins, losses and rank points, and turns the win ratio into a needle
 * angle.
 */
using drataVio.models.profiles;
using UnityEngine;
using UnityEngine.UI;

namespace prefabs.group
{
public class GroupWarInfo : MonoBehaviour
{
	[SerializeField]
	private Text	gwTotal;
	
	[SerializeField]
	private Text	gwWon;
	
	[SerializeField]
	private Text	gwLost;
	
	[SerializeField]
	private Text	gwPoints;

	[SerializeField]
	private Transform needle;

	public void Init (IGroupProfileable group)
	{
		var gwTotalValue = group.groupWarsTotal;
		var gwWonValue = group.groupWarsWon;
		var gwLostValue = gwTotalValue - gwWonValue;
		// With zero wars the ratio is 0, which avoids dividing by zero.
		var gwRatio = gwTotalValue > 0 ? (float)gwWonValue / (float)gwTotalValue : 0f;
		
		gwTotal.text = gwTotalValue.ToString("D0");
		gwWon.text = gwWonValue.ToString("N0");
		gwLost.text = gwLostValue.ToString("N0");
		gwPoints.text = group.rankPoints.ToString("N0");

		TranslateRatioToNeedle(gwRatio);
	}

	private void TranslateRatioToNeedle (float ratio)
	{
		var rotation = needle.rotation;
		// Ratio 0 points the needle at 90°, 0.5 at 0° and 1 at −90°; e.g. 3 wins of 4 gives 0.75
		// and −45°.
		rotation.eulerAngles = new Vector3(0f, 0f, 90f - ratio * 180f);
		needle.localRotation = rotation;
	}
}
}
