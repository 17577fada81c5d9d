/*
 * Fills one tile of the daily reward strip from a reward entry. Days before the current one are
 * faded and checkmarked, and the current day is outlined. Clicking the tile asks the owning page
 * to show that reward's details.
 */
using drataVio.core;
using models.types;
using UnityEngine;
using UnityEngine.UI;

namespace prefabs.dailyReward
{
public class DailyRewardItem : MonoBehaviour
{
	[SerializeField]
	private CanvasGroup _openContainer;

	[SerializeField]
	private Image _doneImage;
	
	[SerializeField]
	private Image _icon;
	
	[SerializeField]
	private Text _amount;
	
	[SerializeField]
	private Image _activeBorder;

	[SerializeField]
	private Button _button;


	private const float ALPHA_DEFAULT = 1.0f;
	private const float ALPHA_CLAIMED = 0.5f;

	
	public void SetData(Reward con, int conIndex, int currentIndex, DailyRewardPage page)
	{
		// Indices before the current one count as claimed; e.g. with currentIndex 3, tiles 0–2 are
		// claimed and tile 3 is active.
		var isClaimed = currentIndex > conIndex;
		_openContainer.alpha = isClaimed ? ALPHA_CLAIMED : ALPHA_DEFAULT;
		_doneImage.SetActive(isClaimed);
		_icon.sprite = con.GetSprite();
		_amount.text = con.GetFormattedAmount();

		// Clearing first keeps a reused tile from also firing handlers added by earlier SetData
		// calls.
		_button.onClick.RemoveAllListeners();
		_button.onClick.AddListener(() => page.SetData(con));
		
		_activeBorder.SetActive(conIndex == currentIndex);
	}
}
}
