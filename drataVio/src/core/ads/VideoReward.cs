/*
 * Runs the rewarded-video flow. A reward type is checked for eligibility, the ad is shown through
 * AdHelper while a screen blocker is up, and the matching server claim action runs only if the ad
 * finished. Finished views are then reported to the Facebook and Firebase helpers. Each PlayFor
 * method pairs one reward Type with one claim action.
 */
using System;
using devpirates.Unity.Utils.GoogleADManager;
using drataVio;
using drataVio.core;
using drataVio.core.actions;
using drataVio.models;
using scene.ui;
using UnityEngine;

namespace core.ads
{
    
    public static class VideoReward
    {
        /// <summary>
        /// Compared against the caller's remaining value, which must use the same unit.
        /// </summary>
        private const double MIN_REMAINING_TIME = 60;

        public enum VideoRewardProvider { none, unity, google }

        public enum Type
        {
            Coin,
            Construction,
            DoubleLoot,
            FinishTransport,
            PveOpponent,
            PvpOpponent,
            RankBoost,
            SalesBoost,
        }

        /// <summary>
        /// The comparison is strict: a remaining value of 61 passes, but exactly 60 fails.
        /// </summary>
        public static bool IsAvailableInTime(Type type, double remaining)
        {
            return IsAvailable(type) && remaining > MIN_REMAINING_TIME;
        }

        public static bool IsAvailable(Type type)
        {
            // All three conditions must hold. Coin rewards are refused when the payment model's
            // aPayer flag is set, while other types ignore that flag. The user needs a positive
            // rewardedVideoToken, and AdHelper must report an ad. With DummyHelper installed, this
            // is always false.
            return (type != Type.Coin || !Models.payment.aPayer) && Models.user.rewardedVideoToken > 0 && AdHelper.IsAvailable();
        }

        public static bool IsAdPlaying()
        {
            return AdHelper.IsAdPlaying();
        }

        /// <summary>
        /// Builds a per-type callback that reports the view only for Finished results, so Failed
        /// and Skipped ads are not tracked.
        /// </summary>
        private static Action<ShowResult> Track(Type type)
        {
            return delegate (ShowResult showResult)
            {
                if (showResult != ShowResult.Finished)
                {
                    return;
                }
                FacebookHelper.FireRewardedAdView(type);
                FirebaseHelper.FireRewardedAdView(type);
            };
        }

        /// <summary>
        /// This overload checks IsAvailable and does nothing when it fails. It passes an empty
        /// onSuccess. The three-argument overload, used directly by DoubleLoot and PvpOpponent,
        /// skips that check and may receive a null onSuccess.
        /// </summary>
        private static void ProcessClaim<T>(Type type, AbstractAction<T> claimRequest) where T : AResult
        {
            if (IsAvailable(type))
            {
                ProcessClaim(type, claimRequest, delegate { });
            }

        }
        
        private static void ProcessClaim<T>(Type type, AbstractAction<T> claimRequest, Action<T> onSuccess) where T : AResult
        {
            // The blocker goes up before the ad. Finally hides it whether the chain resolves or
            // rejects, and Done ends the chain.
            ScreenBlocker.instance.Show();
            AdHelper.ShowAd()
                .Then(showResult => { HandleShowAdResult(showResult, claimRequest, onSuccess); return showResult; })
                .Then(Track(type))
                .Finally(delegate { ScreenBlocker.instance.Hide(); })
                .Done();
        }

        /// <summary>
        /// Failed shows an error dialog and Skipped shows an Ok dialog with an empty title. In both
        /// cases nothing is claimed. Any other result, such as Finished, runs the claim request
        /// with onSuccess.
        /// </summary>
        private static void HandleShowAdResult<T>(ShowResult showResult, AbstractAction<T> claimRequest, Action<T> onSuccess) where T : AResult
        {
            if (showResult == ShowResult.Failed)
            {
                Dialog.Error(Models.i18n.Get("errAdFailedToLoad"));
                return;
            }

            if (showResult == ShowResult.Skipped)
            {
                Dialog.Ok("", Models.i18n.Get("adSkipped"));
                return;
            }

            claimRequest.Run(onSuccess);
        }

        public static void PlayForCoin()
        {
            ProcessClaim(Type.Coin, new ClaimVideoRewardCoin());
        }

        public static void PlayForConstruction(int nextID)
        {
            ProcessClaim(Type.Construction, new ClaimVideoRewardConstruction(nextID));
        }

        public static void PlayForFinishTransport(string wareType)
        {
            ProcessClaim(Type.FinishTransport, new ClaimVideoRewardFinishTransport(wareType));
        }

        public static void PlayForPveOpponent(int sectorID)
        {
            ProcessClaim(Type.PveOpponent, new ClaimVideoRewardPveOpponent(sectorID));
        }

        public static void PlayForRankBoost()
        {
            ProcessClaim(Type.RankBoost, new ClaimVideoRewardRankBoost());
        }

        public static void PlayForSalesBoost()
        {
            ProcessClaim(Type.SalesBoost, new ClaimVideoRewardSalesBoost());
        }

        /// <summary>
        /// onSuccess defaults to null and is passed to the claim request's Run unchanged.
        /// </summary>
        public static void PlayForDoubleLoot(int battleID, Action<ClaimVideoRewardDoubleLoot.Result> onSuccess = null)
        {
            ProcessClaim(Type.DoubleLoot, new ClaimVideoRewardDoubleLoot(battleID), onSuccess);
        }

        public static void PlayForPvpOpponent(Action<GetDuelOpponent.Result> onSuccess = null)
        {
            ProcessClaim(Type.PvpOpponent, new ClaimVideoRewardPvpOpponent(), onSuccess);
        }

    }
}
