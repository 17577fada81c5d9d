/*
 * Ad source contract; ShowAd returns a promise that resolves to the show result.
 */
using devpirates.Unity.Utils.GoogleADManager;
using RSG;

namespace core.ads
{
    public interface IAdHelper
    {
        bool IsAvailable();

        bool IsAdPlaying();

        IPromise<ShowResult> ShowAd();
    }
}
