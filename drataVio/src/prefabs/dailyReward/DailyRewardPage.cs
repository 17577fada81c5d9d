/*
 * Fullscreen window listing this month's daily rewards, with a detail panel for one selected
 * reward. OnEnable hides the window when no reward is available. Otherwise it builds one tile per
 * reward from the user's offset onward and shows the current reward. Tiles call SetData to preview
 * any reward, and the back button returns to the current one. The claim button runs the claim
 * action, shows the reward overlay and hides the window once that overlay closes.
 */
using drataVio;
using drataVio.core;
using drataVio.core.actions;
using drataVio.models;
using scene.audio;
using UnityEngine;
using UnityEngine.UI;

namespace prefabs.dailyReward
{
public class DailyRewardPage : FullscreenWindow
{
	[SerializeField]
	private Text _title;
	
	[SerializeField]
	private DailyRewardItem _itemPrefab;
	
	[SerializeField]
	private Transform _itemContainer;
	
	[Header("Current Item")]
	[SerializeField]
	private Image _icon;
	
	[SerializeField]
	private Text _caption;
	
	[SerializeField]
	private Text _description;
	
	[SerializeField]
	private Button _button;

	[SerializeField]
	private Button _backButton;


	public void OnClaimButtonClick()
	{
		Sound.BUTTON.Play();

		new ClaimDailyReward(new ActionButton(_button)).Run(result =>
		{
			prefabs.ui.overlay.animated.AnimatedOverlay.Show(result.reward);
			// Hide is registered as the overlay's close handler, so the page goes away only after
			// the overlay is dismissed.
			prefabs.ui.overlay.animated.AnimatedOverlay.SetOnClose(Hide);
		});
	}

	public void OnBackButtonClick()
	{
		Sound.BUTTON.Play();

		var con = Models.con.dailyRewards[Models.user.dailyReward.index];
		
		SetData(con);
	}

	private void OnEnable()
	{
		var dailyReward = Models.user.dailyReward;
		if (!dailyReward.available)
		{
			Hide();
			return;
		}
		
		// The month name comes from server time, formatted with the current culture.
		_title.text = Models.i18n.Get("dailyReward.title", "month", App.ServerNow.ToString("MMMM"));
		
		using (var adder = Pool.Adder(_itemPrefab))
		{
			// Rewards before the offset are skipped. Tiles receive absolute indices so they
			// compare correctly with dailyReward.index.
			for (var i = dailyReward.offset; i < Models.con.dailyRewards.Length; i++)
			{
				adder.AddTo(_itemContainer).SetData(Models.con.dailyRewards[i], i, dailyReward.index, this);
			}
		}

		var current = Models.con.dailyRewards[dailyReward.index];
		SetData(current);
	}

	public void SetData(models.types.Reward current)
	{
		_icon.sprite = current.GetSprite();
		_caption.text = current.GetCaption();
		_description.text = current.GetFormattedAmount();

		// The comparison with the current entry picks the visible button: claim for the current
		// reward, back for any other.
		var isCurrent = Models.con.dailyRewards[Models.user.dailyReward.index] == current;
		_button.interactable = isCurrent;
		_button.SetActive(isCurrent);
		_backButton.interactable = !isCurrent;
		_backButton.SetActive(!isCurrent);
	}

	public override bool IsFeedback()
	{
		return true;
	}
}
}
