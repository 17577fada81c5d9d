using battle;
using drataVio.core;
using drataVio.models;
using drataVio.models.types;
using prefabs.battleGuide;
using scene.audio;
using System;
using UnityEngine;
using Random = System.Random;

/// <summary>
/// Plays a unit's effects for stepping, shooting, dying and being hit. Particles, camera shakes and
/// target hits always fire, but audio plays only while the sound setting is on, which is tracked
/// through its Changed event. Seed must be called before Step, Shoot or GetHit play a sound,
/// because their random pitch and volume come from its generator.
/// </summary>
public class UnitAnimator : MonoBehaviour {
    public ParticleSystem walkingDust;
    public ParticleSystem muzzleFlash;
    public ParticleSystem muzzleFlash2;
    public ParticleSystem muzzleSmoke;
    public ParticleSystem dieFlash;
    public ParticleSystem splatter;

    public AudioSource unitAudio;
    public AudioSource gunAudio;

    public AudioClip stepSound;
    public AudioClip shotSound;
    public AudioClip hitSound;
    public AudioClip dieSound;
    public GameObject shadowBlob;

    private CameraShaker _camShaker;
    private UnitController _target;
    private Random _random;
    private bool _animationSound;


    private void OnEnable() {
        // Battle guide units get no camera shaker, so their shots and deaths never shake the
        // camera.
        if ( !GetComponent<BattleGuideUnit>() ) {
            _camShaker = Camera.main.GetComponent<CameraShaker>();
            if (!_camShaker) {
                Debug.LogWarning("no camera shaker for " + gameObject.GetPath() + " on camera = " + Camera.main.GetPath());
            }
        }

        OnSettingsSoundChanged(Settings.SOUND.IsEnabled());
        Settings.SOUND.Changed += OnSettingsSoundChanged;
    }


    private void OnDisable() {
        Settings.SOUND.Changed -= OnSettingsSoundChanged;
    }


    private void OnSettingsSoundChanged(bool isEnabled) {
        _animationSound = isEnabled;
    }


    public void Seed(int seed) {
		// The generator is seeded from the current user's ID, so the random pitches and volumes
		// repeat for that user.
		_random = new Random(Models.user.userID);
    }


    public void SetTarget(UnitController target) {
        _target = target;
    }


    public void Step() {
        if ( walkingDust ) {
            walkingDust.Play();
        }

        if ( !_animationSound || !stepSound ) {
            return;
        }

        // Next excludes its upper bound, so pitch falls between about 0.82 and 0.91 and volume
        // between 0.020 and 0.034, further scaled by 0.4.
        unitAudio.pitch = _random.Next(900, 1000) / 1100f;
        unitAudio.volume = _random.Next(20, 35) / 1000f;
        unitAudio.PlayOneShot(stepSound, 0.4f);
    }


    public void Shoot() {
        if ( muzzleFlash ) {
            muzzleFlash.Play();
        }

        if ( muzzleFlash2 ) {
            muzzleFlash2.Play();
        }

        if ( muzzleSmoke ) {
            muzzleSmoke.Play();
        }

        if ( _camShaker ) {
            // CameraShaker ignores Shake while a shake is running, so rapid shots do not stack.
            _camShaker.Shake(0.01f, 0.2f, 15, null);
        }

        if ( _target ) {
            // The hit lands on the target at the moment of firing, with no travel delay.
            _target.GetHit();
        }

        if ( !_animationSound || !shotSound ) {
            return;
        }

        gunAudio.pitch = _random.Next(900, 1100) / 1000f;
        gunAudio.volume = _random.Next(750, 1000) / 1000f;
        gunAudio.PlayOneShot(shotSound, 1f);
    }


    public void Die() {
        if ( dieFlash ) {
            dieFlash.Play();
        }

        if ( splatter ) {
            splatter.Play();
        }

        if ( _camShaker ) {
            _camShaker.Shake(0.05f, 0.4f, 15, null);
        }

        if ( shadowBlob ) {
            shadowBlob.SetActive(false);
        }

        if ( !_animationSound || !dieSound ) {
            return;
        }

        // The death sound uses the unit audio's last pitch and volume, because they are not
        // randomized here.
        unitAudio.PlayOneShot(dieSound, 1f);
    }


    public void GetHit() {
        if ( !_animationSound || !hitSound ) {
            return;
        }

        unitAudio.pitch = _random.Next(900, 1100) / 1000f;
        unitAudio.volume = _random.Next(600, 900) / 1000f;
        unitAudio.PlayOneShot(hitSound, 1f);
    }
}
