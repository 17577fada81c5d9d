/*
 * A static facade passes ad availability, playback state and ad display on to one IAdHelper chosen
 * in Init. Init installs DummyHelper, which reports that no ad is available and none is playing,
 * and resolves every ShowAd promise with Failed. Init must run before any other AdHelper call,
 * because _helper starts null and each forwarding method dereferences it.
 */
using devpirates.Unity.Utils.GoogleADManager;
using drataVio;
using drataVio.core;
using RSG;
using scene;
using UnityEngine;

namespace core.ads
{
    public static class AdHelper
    {
        private static IAdHelper _helper;

        public static void Init()
        {
            _helper = new DummyHelper();
        }

        public static bool IsAvailable()
        {
            return _helper.IsAvailable();
        }

        public static bool IsAdPlaying()
        {
            return _helper.IsAdPlaying();
        }

        public static IPromise<ShowResult> ShowAd()
        {
            return _helper.ShowAd();
        }
    }

    public class DummyHelper : IAdHelper
    {
        public bool IsAvailable()
        {
            return false;
        }

        public bool IsAdPlaying()
        {
            return false;
        }

        public IPromise<ShowResult> ShowAd()
        {
            // The promise is already resolved, so callers' Then handlers receive Failed without
            // waiting for any ad.
            return Promise<ShowResult>.Resolved(ShowResult.Failed);
        }
    }
}
