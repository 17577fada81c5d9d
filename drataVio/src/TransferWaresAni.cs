/*
 * Plays one shared animation for a transferred amount: the label pops up, holds, flies from a
 * screen point to the matching resource target while shrinking, then fades out. Start registers
 * the component as the static instance and hides it. Animate forwards to that instance, and Update
 * drives each phase from the time since Play until the component hides itself again.
 */
using drataVio.core;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TransferWaresAni : MonoBehaviour {
    /// <summary>
    /// Timeline in seconds: the popup from 0 to 0.1 scales the label from 0 to 1, a pause lasts
    /// until 0.75, and the move from 0.75 to 1.45 scales it from 1 to 0.25 while travelling. The
    /// fade from 1.05 to 1.55 overlaps the move, and at 1.55 the animation stops.
    /// </summary>
    private static readonly Vector2 SCALE_POPUP = Vector2.zero;
    private static readonly Vector2 SCALE_MOVE = Vector2.one;
    private static readonly Vector2 SCALE_FADE = 0.25f * Vector2.one;
    private const float POPUP_START = 0f;
    private const float POPUP_DURATION = 0.1f;
    private const float POPUP_END = POPUP_START + POPUP_DURATION;
    private const float MOVE_START = 0.75f;
    private const float MOVE_DURATION = 0.7f;
    private const float MOVE_END = MOVE_START + MOVE_DURATION;
    private const float FADE_START = 1.05f;
    private const float FADE_DURATION = 0.5f;
    private const float FADE_END = FADE_START + FADE_DURATION;

    public Text amount;
    public RectTransform moneyTarget;
    public RectTransform armsTarget;
    public RectTransform carTarget;
    public RectTransform cigTarget;
    public RectTransform techTarget;

    private static TransferWaresAni _instance;

    private Dictionary<string, RectTransform> _targets;
    private CanvasGroup _canvasGroup;
    private bool _initialized;

    private Vector2 _origin;
    private Vector2 _target;
    private float _timeStart;
    private bool _running;


    private void Start() {
        Init();
        gameObject.SetActive(false);
    }


    private void Init() {
        if ( _initialized ) {
            return;
        }

        _instance = this;

        _targets = new Dictionary<string, RectTransform> {
            { "money", moneyTarget },
            { "arms", armsTarget },
            { "car", carTarget },
            { "cig", cigTarget },
            { "tech", techTarget }
        };

        _canvasGroup = GetComponent<CanvasGroup>();

        _initialized = true;
    }


    private void Update() {
        if ( !_running ) {
            return;
        }

        var runtime = Time.time - _timeStart;

        if ( runtime > POPUP_START && runtime < POPUP_END ) {
            amount.transform.localScale = Vector2.Lerp(SCALE_POPUP, SCALE_MOVE, (runtime - POPUP_START) / POPUP_DURATION);
        }

        if ( runtime > MOVE_START && runtime < MOVE_END ) {
            amount.transform.localScale = Vector2.Lerp(SCALE_MOVE, SCALE_FADE, (runtime - MOVE_START) / MOVE_DURATION);
            transform.position = Vector2.Lerp(_origin, _target, (runtime - MOVE_START) / MOVE_DURATION);
        }

        if ( runtime > FADE_START && runtime < FADE_END ) {
            _canvasGroup.alpha = Mathf.Lerp(1f, 0f, (runtime - FADE_START) / FADE_DURATION);
        }

        if ( runtime >= FADE_END ) {
            Stop();
        }
    }


    /// <summary>
    /// Start must already have run on the scene instance, because _instance is set only there. The
    /// resource must be money, arms, car, cig or tech, or the lookup throws.
    /// </summary>
    public static void Animate(string resource, int num, Vector2 origin) {
        _instance.Play(resource, num, origin);
    }


    private void Play (string resource, int num, Vector2 origin) {
        // A new call during a running animation restarts it from the new origin rather than
        // queueing.
        if ( _running ) {
            Stop();
        }

        _origin = origin;
        // The target position is read once here, so the animation does not follow a target that
        // moves afterwards.
        _target = _targets[resource].position;

        amount.text = Utilities.ShortNum(num, true);

        _timeStart = Time.time;

        transform.position = _origin;
        amount.transform.localScale = SCALE_POPUP;

        _canvasGroup.alpha = 1f;

        gameObject.SetActive(true);

        _running = true;
    }


    private void Stop() {
        gameObject.SetActive(false);

        _running = false;
    }
}
