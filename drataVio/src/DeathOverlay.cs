/*
 * Plays a one-shot flash of a ScreenOverlay effect. Run enables it and drives its intensity on
 * each timer tick from a curve that peaks at 1.93 near 0.15 and reaches 0 at 1.17, then disables
 * it. A new Run cancels the previous fade first.
 */
using drataVio;
using RSG;
using UnityEngine;
using UnityStandardAssets.ImageEffects;

[ExecuteInEditMode]
public class DeathOverlay : ScreenOverlay {
    public Texture2D _defaultDeathTexture;

    private static readonly AnimationCurve fadeOutCurve = new AnimationCurve(
        new Keyframe(0f, 1.6f, 0f, 0f),
        new Keyframe(0.15f, 1.93f, -5.24f, -5.24f),
        new Keyframe(1.17f, 0f, 0f, 0f));

    private IPromise _pendingPromise;


    public void SetAlternativeTexture(Texture2D alternativeTexture) {
        texture = alternativeTexture;
    }


    public void ResetTexture() {
        texture = _defaultDeathTexture;
    }


    public void Run() {
        if ( _pendingPromise != null ) {
            App.promiseTimer.Cancel(_pendingPromise);
            _pendingPromise = null;
        }

		enabled = true;
        intensity = fadeOutCurve.Evaluate(0);

        _pendingPromise = App.promiseTimer.WaitUntil(timeData => {
            intensity = fadeOutCurve.Evaluate(timeData.elapsedTime);
            return intensity <= 0;
        }).Then(() => {
            enabled = false;
        });
	}
}
