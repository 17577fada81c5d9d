/*
 * Acts as the app-wide root. It sets engine options and loads cached localization and constants.
 * It then brings up the socket connection and the game scene together before resolving
 * readyPromise. Update advances promiseTimer and drains actions that any thread queued through
 * InvokeLater. It also chooses the UI language and culture, and writes constants or localization
 * to file whenever a newer version arrives.
 */
namespace drataVio {
	using System;
	using System.Collections.Generic;
	using System.Diagnostics;
	using System.Globalization;
	using System.Linq;
	using System.Threading;
	using core;
	using global::core.ads;
	using core.actions;
	using core.serverEvent;
	using models;
	using models.chat;
	using models.manager;
	using static models.types.Log;
	using prefabs;
	using RSG;
	using global::scene;
	using global::scene.audio;
	using UnityEngine;
	using Time = UnityEngine.Time;
	using Debug = global::Debug;

	public class App : MonoBehaviour {
		/// <summary>
		/// Set in Awake; InvokeLater dereferences it, so it must not be called before this object
		/// wakes.
		/// </summary>
		public static App instance;
		public static readonly string UNITY_ID = "YOUR_UNITY_PROJECT_ID";
		public static readonly string IOS_STORE_ID = "YOUR_IOS_STORE_ID";
		/// <summary>
		/// Offset added to local UTC to get server time; zero until something assigns it.
		/// </summary>
		public static TimeSpan serverTimeDelta = new TimeSpan(0);
		/// <summary>
		/// Advanced only in Update by frame delta time, so its waits follow frame time.
		/// </summary>
		public static readonly PromiseTimer promiseTimer = new PromiseTimer();
		/// <summary>
		/// Resolved once, at the end of the Start chain, after every service has been initialized.
		/// </summary>
		public static readonly Promise readyPromise = new Promise();
		public Request request;
		public SceneController sceneController;
		public GameObject baseUI;
		public Camera baseCamera;
		public AudioListener baseAudioListener;
		public Dialog dialog;
		public FeedbackController feedback;
		public UpdateWarning updateWarning;
		public UserBlocked userBlocked;
		public GameObject lowMemoryWarning;
		public ReviewPopup reviewPopupPrefab;
		public core.DeviceIdentifier deviceIdentifier;
		private int _prevI18nVersion = -1;
		private int _prevConVersion = -1;
		private static CultureInfo _currentCulture;
		/// <summary>
		/// Guarded by locking on the list itself, because InvokeLater may be called from other
		/// threads.
		/// </summary>
		private readonly LinkedList<Action> _queuedActions = new LinkedList<Action>();
		
		public static string APP_VERSION => UnityEngine.Application.version;

		public static DateTime ServerNow => DateTime.UtcNow.Add(serverTimeDelta);

		public static CultureInfo Culture => _currentCulture;

		private void Awake() {
			instance = this;
			
			UnityEngine.Application.targetFrameRate = 60;
			UnityEngine.Physics.autoSimulation = false;
			UnityEngine.Application.backgroundLoadingPriority = UnityEngine.ThreadPriority.BelowNormal;
			var currentQuality = QualitySettings.GetQualityLevel();
			// Any quality level below 2 is raised to 2.
			if (currentQuality < 2) {
				Debug.LogWarning("started w/ QualitySettings at " +
				                             QualitySettings.names[currentQuality] + " (" + currentQuality +
				                             "), setting to " +
				                             QualitySettings.names[2] + " (2)");
				QualitySettings.SetQualityLevel(2);
			}
			// Passing false stores the chosen culture but sets the thread culture to en-US.
			SetupCulture(false);
			DeepLinkHelper.Init();
			StoreReferrerHelper.HandleReferrer();
			FacebookHelper.Init();
			NextModelManager.Init();
			ChangeEventSource<Constants>.Changed += OnConstantsChanged;
			ChangeEventSource<Localization>.Changed += OnLocalizationChanged;
			AskForReviewEvent.On += OnAskForReviewEvent;

			Localization i18n = Localization.TryReadFromFile();
			Constants con = Constants.TryReadFromFile();

			// The previous versions are taken from the cached files, so the change events fired
			// for these same files do not write them back.
			_prevI18nVersion = i18n.version;
			_prevConVersion = con.version;

			ChangeEventSource<Localization>.MaybeUpdate(i18n);
			ChangeEventSource<Constants>.MaybeUpdate(con);
			// The single | makes both FireIfUpdated calls run, even when the first one returns
			// true.
			Models.MaybeFire(ChangeEventSource<Localization>.FireIfUpdated() | ChangeEventSource<Constants>.FireIfUpdated());
			this.deviceIdentifier = core.DeviceIdentifier.Get();
			Chat.Init();
			feedback.RegisterEvents();
		}

		[Conditional("UNITY_ANDROID")]
		private void RegisterForSpriteAtlasRequests() {
		}

		[Conditional("UNITY_ANDROID")]
		private void PreloadSpriteAtlases() {
		}

		private void Start() {
			var scLoad = core.SocketConnection.Init();
			var sceneLoad = this.sceneController.LoadGameScene();
			// Waits for both the socket init and the scene load to finish.
			Promise.All(scLoad, sceneLoad).Then(() => {
				// The boot camera and listener are turned off once the game scene takes over.
				baseCamera.enabled = false;
				baseAudioListener.enabled = false;
				return this.sceneController.StartGameScene().Then(() => {
					this.sceneController.HideLoadingScreen();
					UTNotificationHelper.Init();
					AdHelper.Init();
					TrackingEvents.Init();
					// Server events are routed to ServerEventStore only from here on.
					AbstractAction.OnEndAction += ServerEventStore.Fire;
					core.SocketConnection.OnEndServerEvent += ServerEventStore.Fire;
					core.FirebaseHelper.Init(Models.user);
					readyPromise.Resolve();
				});
			}).Done();
		}

		private void Update() {
			promiseTimer.Update(Time.deltaTime);
			// The lock is held while actions run; a main-thread action that calls InvokeLater
			// re-enters it and is drained in the same loop, while other threads block until the
			// drain ends.
			lock (_queuedActions) {
				while (_queuedActions.Count > 0) {
					var action = _queuedActions.First();
					_queuedActions.RemoveFirst();
					try {
						action();
					} catch (Exception e) {
						// A failing action is logged and the loop continues with the next one.
						Debug.LogException("queued action failed", e);
					}
				}
			}
		}

		public static void InvokeLater(Action action) {
			lock (instance._queuedActions) {
				instance._queuedActions.AddLast(action);
			}
		}

		public static IPromise TimeoutAfter(float seconds) {
			// Rejects with TimeoutException once the time has passed; Logging does not report
			// these as unhandled.
			return promiseTimer.WaitFor(seconds).Then(() => Promise.Rejected(new TimeoutException()));
		}

		private void OnApplicationPause(bool pauseStatus) {
			if (pauseStatus) {
				// Pausing closes the socket; NetworkStatus reopens it on a later check when the
				// network is reachable.
				core.SocketConnection.Close();
			} else {
				FacebookHelper.OnResume();
			}
		}

		private void OnConstantsChanged() {
			// File writes happen only when the version grows, but the stored version is always
			// updated.
			if (Models.con.version > this._prevConVersion) {
				Debug.Log("writing con - updated " + this._prevConVersion + " to " + Models.con.version);
				Models.con.SaveToFile();
			}
			_prevConVersion = Models.con.version;
		}

		private void OnLocalizationChanged() {
			if (Models.i18n.version > this._prevI18nVersion) {
				Debug.Log("writing i18n - updated " + this._prevI18nVersion + " to " + Models.i18n.version);
				Models.i18n.SaveToFile();
			}
			_prevI18nVersion = Models.i18n.version;
		}

		public void ShowBlockedScreen() {
			userBlocked.SetActive(true);
		}

		public void ShowUpdateScreen() {
			updateWarning.SetActive(true);
		}

		private static string SetLanguage() {
			var lang = GetLanguage();
			// Caching the detected language means later launches reuse it instead of detecting it
			// again.
			core.DataStore.SetString("language", lang);
			return lang;
		}

		private static string GetLanguage() {
			// Any system language not listed falls back to "en".
			switch (UnityEngine.Application.systemLanguage) {
				case SystemLanguage.German: return "de";
				case SystemLanguage.Spanish: return "es";
				case SystemLanguage.French: return "fr";
				case SystemLanguage.Italian: return "it";
				case SystemLanguage.Dutch: return "nl";
				case SystemLanguage.Polish: return "pl";
				case SystemLanguage.Portuguese: return "pt";
				case SystemLanguage.Russian: return "ru";
				case SystemLanguage.Turkish: return "tr";
				default: return "en";
			}
		}

		private static CultureInfo GetCulture() {
			// A stored language wins; an empty one triggers detection and storage.
			var lang = core.DataStore.GetString("language", "");
			if (string.IsNullOrEmpty(lang)) {
				lang = SetLanguage();
			}
			switch (lang) {
				case "de": return CultureInfo.CreateSpecificCulture("de-DE");
				case "es": return CultureInfo.CreateSpecificCulture("es-ES");
				case "fr": return CultureInfo.CreateSpecificCulture("fr-FR");
				case "it": return CultureInfo.CreateSpecificCulture("it-IT");
				case "nl": return CultureInfo.CreateSpecificCulture("nl-NL");
				case "pl": return CultureInfo.CreateSpecificCulture("pl-PL");
				case "pt": return CultureInfo.CreateSpecificCulture("pt-PT");
				case "ru": return CultureInfo.CreateSpecificCulture("ru-RU");
				case "tr": return CultureInfo.CreateSpecificCulture("tr-TR");
				default: return CultureInfo.CreateSpecificCulture("en-US");
			}
		}

		public void SetupCulture(bool paymentReady) {
			_currentCulture = GetCulture();
			// Culture always returns the chosen culture, while the thread culture stays en-US
			// until paymentReady is true.
			ChangeThreadCulture(paymentReady ? _currentCulture : CultureInfo.CreateSpecificCulture("en-US"));
		}

		public void ChangeThreadCulture(CultureInfo culture) {
			Thread thread = Thread.CurrentThread;
			thread.CurrentCulture = culture;
			thread.CurrentUICulture = culture;
		}

		public static void OpenExternalSite(string type) {
			string url = Models.con.game.TryGetUrl(type);
			// A null or empty URL opens nothing.
			if (!string.IsNullOrEmpty(url)) {
				UnityEngine.Application.OpenURL(url);
			}
		}

		public static void Quit() {
			UnityEngine.Application.Quit();
		}

		public static void Reload() {
			UnityEngine.Application.Quit();
		}

		public static void OpenStore() {
			OpenExternalSite("gamePage");
		}

		public void OnAskForReviewEvent(AskForReviewEvent e) {
		}
	}

}
