/*
 * Fills one achievement card from its definition and the current user's record of it. The card
 * shows the stage title and description, the next stage's score and coin reward, the completion
 * date and the progress, and SetActive can hide it.
 */
using drataVio.models;
using static drataVio.models.Constants;
using UnityEngine;
using UnityEngine.UI;
using Slider = UnityEngine.UI.Slider;

namespace prefabs.profile
{
    public class AchievementEntity : MonoBehaviour
    {
        public GameObject _content;
        public Image _imgAchievement;
        public Text _textTitle;
        public Text _textDate;
        public Text _textDescription;
        public GameObject _rewardContainer;
        public Image _imgReward;
        public Text _textRewardVal;
        public Text _textRewardScore;
        public Slider _progress;
        public Text _textProgress;

        public void SetData(Achievement conAcv)
        {
            _imgAchievement.sprite = conAcv.GetIcon();
            int rewardCoins;
            // Without a user record the card shows the stage 0 texts, the first stage's score and
            // reward, and an empty bar with "0 / " plus the first requirement.
            if (Models.user.achievements.TryGetValue(conAcv.acvID, out var userAcv))
            {
                // Uses the short local date format ("d"), and an achievement with no completion
                // time shows an empty date.
                _textDate.text = userAcv.dtDone?.ToLocalTime().ToString("d") ?? "";
                _textTitle.text = conAcv.GetTitle(userAcv.stage);
                _textDescription.text = conAcv.GetDescription(userAcv.stage);
                _textRewardScore.text = conAcv.GetScoreText(userAcv.stage + 1);
                rewardCoins = conAcv.GetReward(userAcv.stage + 1);
                // At the last stage the bar is full and only the final requirement is shown.
                if (userAcv.stage == conAcv.maxStage)
                {
                    _progress.maxValue = 1;
                    _progress.value = 1;
                    _textProgress.text = conAcv.GetRequired(userAcv.stage).ToString("N0");
                }
                else
                {
                    // Otherwise the bar covers only the span between the previous and current
                    // requirement. With required(1) = 10, required(2) = 50, stage 2 and progress
                    // 30, maxValue is 40, value is 20 and the text reads "30 / 50".
                    _progress.maxValue = conAcv.GetRequired(userAcv.stage) - conAcv.GetRequired(userAcv.stage - 1);
                    _progress.value = userAcv.progress - conAcv.GetRequired(userAcv.stage - 1);
                    _textProgress.text = userAcv.progress.ToString("N0") + " / " + conAcv.GetRequired(userAcv.stage).ToString("N0");
                }
            }
            else
            {
                _textDate.text = "";
                _textTitle.text = conAcv.GetTitle(0);
                _textDescription.text = conAcv.GetDescription(0);
                _textRewardScore.text = conAcv.GetScoreText(1);
                rewardCoins = conAcv.GetReward(1);
                _progress.maxValue = 1;
                _progress.value = 0;
                _textProgress.text = "0" + " / " + conAcv.GetRequired(1).ToString("N0");
            }

            // A zero or negative reward hides the whole reward block instead of showing 0.
            if (rewardCoins > 0)
            {
                _textRewardVal.text = rewardCoins.ToString("N0");
                _rewardContainer.SetActive(true);
            }
            else
            {
                _rewardContainer.SetActive(false);
            }
        }

        public void SetActive(bool active)
        {
            _content.SetActive(active);
        }
    }
}
