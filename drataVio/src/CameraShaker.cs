/*
 * Jitters the transform's local x/y position and its z rotation with Perlin noise for a set time,
 * scaled by a damping curve over normalized time. Shake records the starting pose and starts a
 * single coroutine. While that coroutine's handle is set, further Shake calls are ignored; the
 * coroutine itself or MayStopImmediately clears it.
 */
using System.Collections;
using UnityEngine;


public class CameraShaker : MonoBehaviour {
    public float defaultMagnitude = .032f;
    public float defaultDuration = .3f;
    public float defaultShakeSpeed = 10f;
    /// <summary>
    /// Damping starts at full strength, falls to a third at 90% of the duration and reaches zero at
    /// the end.
    /// </summary>
    public AnimationCurve defaultCurve = new AnimationCurve(
		new Keyframe(0f, 1.0f),
		new Keyframe(.90f, .33f, -2, -2), 
		new Keyframe(1f,0f, -5.65f, -5.65f));
    public float rotationAmount = 100f;
        
    Vector3 _originalPosition = Vector3.zero;
    Vector3 _originalRotation = Vector3.zero;
    Coroutine _coroutine;


    /// <summary>
    /// A value of -1, or a null curve, selects the matching default field, so -1 itself can never
    /// be requested.
    /// </summary>
    public void Shake(float magnitude = -1f, float duration = -1f, float shakeSpeed = -1f, AnimationCurve damper = null) {
        if ( _coroutine != null ) {
            return;
        }

        _originalPosition = transform.localPosition;
        _originalRotation = transform.localRotation.eulerAngles;

        if ( magnitude.Equals(-1f) ) {
            magnitude = defaultMagnitude;
        }

        if ( duration.Equals(-1f) ) {
            duration = defaultDuration;
        }

        if ( shakeSpeed.Equals(-1f) ) {
            shakeSpeed = defaultShakeSpeed;
        }

        if ( damper == null ) {
            damper = defaultCurve;
        }

        _coroutine = StartCoroutine(Shaking(magnitude, duration, shakeSpeed, damper));
    }


    IEnumerator Shaking(float magnitude, float duration, float shakeSpeed, AnimationCurve damper) {
        var elapsed = 0f;
        while ( elapsed < duration ) {
            elapsed += Time.deltaTime;

            var damp = damper != null ? damper.Evaluate(elapsed / duration) * magnitude : magnitude;

            // PerlinNoise yields roughly 0 to 1, so subtracting damp/2 centres each offset on
            // zero. With magnitude 0.032 near the start, x and y stay within about ±0.016.
            var x = Mathf.PerlinNoise(Time.time * shakeSpeed, 0) * damp - damp / 2;
            var y = Mathf.PerlinNoise(0, Time.time * shakeSpeed) * damp - damp / 2;
            var z = Mathf.PerlinNoise(.5f, Time.time * shakeSpeed * .5f) * damp - damp / 2;
            transform.localPosition = new Vector3(
                _originalPosition.x + x,
                _originalPosition.y + y, _originalPosition.z);
            // The z noise times rotationAmount is added, in degrees around the z axis, to the
            // recorded rotation.
            transform.localRotation = Quaternion.Euler(_originalRotation + new Vector3(0, 0, z * rotationAmount));
            yield return null;
        }

        transform.localPosition = _originalPosition;
        _coroutine = null;
    }


    public void MayStopImmediately() {
        if ( _coroutine != null ) {
            StopCoroutine(_coroutine);
            _coroutine = null;
        }
    }
}
