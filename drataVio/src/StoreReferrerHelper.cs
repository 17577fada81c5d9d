/*
 * Dispatches referrer handling on the running platform. iPhone, Android and WebGL each go to their
 * own handler, and any other platform does nothing. The experimental entry point differs only on
 * Android, where it forwards the first-install flag.
 */
using UnityEngine;

public static class StoreReferrerHelper {
    public static void HandleReferrer() {
        switch ( Application.platform ) {
            case RuntimePlatform.IPhonePlayer:
                HandleIOSReferrer();
                break;
            case RuntimePlatform.Android:
                HandleAndroidReferrer();
                break;
            case RuntimePlatform.WebGLPlayer:
                HandleWebGLReferrer();
                break;
        }
    }


    public static void HandleExperimentalReferrer(bool firstInstall) {
        switch ( Application.platform ) {
            case RuntimePlatform.IPhonePlayer:
                HandleIOSReferrer();
                break;
            case RuntimePlatform.Android:
                HandleExperimentalAndroidReferrer(firstInstall);
                break;
            case RuntimePlatform.WebGLPlayer:
                HandleWebGLReferrer();
                break;
        }
    }


    public static void CheckForFirstInstallAndHandleReferrer() {
    }


    private static void HandleIOSReferrer() {}
    private static void HandleWebGLReferrer() {}
    private static void HandleAndroidReferrer() {}

    // ReSharper disable once UnusedParameter.Local
    private static void HandleExperimentalAndroidReferrer(bool firstInstall) {}
}
