/*
 * Single modal window that hosts pages. Awake stores the window as the static instance, indexes
 * the configured pages by their concrete type, and hides the window. Show<T> plays a sound, gets
 * the page and swaps it in as current; on first use the page is instantiated under content. It
 * then runs the optional initializer, activates the page and copies the page's title and size into
 * the window. The rule kept throughout: a non-null current page means both the window and that
 * page are active. Validate checks this in DEBUG builds.
 */
using System;
using drataVio.core;
using UnityEngine;
using UnityEngine.UI;

namespace prefabs
{
	public class Window : MonoBehaviour
	{
		public Text titleText;
		public GameObject content;
		public LayoutElement contentLayout;
		public Page[] pages;

		public static bool IsVisible ()
		{
			return GetInstance().gameObject.activeSelf;
		}



		public static void Show<T> () where T : Page
		{
			var _this = GetInstance();
			scene.audio.Sound.WINDOW_OPEN.Play();
			_this.ShowWindow(_this.GetPage<T>(), null);
		}

		public static void Show<T> (Action<T> init) where T : Page
		{
			// The overload with an initializer rejects null, before any sound plays.
			if (null == init) {
				throw new ArgumentException("init is null");
			}
			var _this = GetInstance();
			scene.audio.Sound.WINDOW_OPEN.Play();
			_this.ShowWindow(_this.GetPage<T>(), init);
		}
		
		public static void Hide ()
		{
			var _this = GetInstance();
			scene.audio.Sound.WINDOW_CLOSE.Play();
			_this.HideWindow();
		}
		
		/// <summary>
		/// Same as Hide but without the close sound.
		/// </summary>
		public static void HideSilently ()
		{
			GetInstance().HideWindow();
		}

		public static void Refresh ()
		{
			GetInstance().UpdateWindow();
		}



		/// <summary>
		/// Set in Awake, so the static calls find nothing until a Window has awoken.
		/// </summary>
		private static Window _instance;

		private static Window GetInstance ()
		{
			return _instance;
		}

		public void OnCloseClick ()
		{
			scene.audio.Sound.WINDOW_CLOSE.Play();
			HideWindow();
		}

		private void Awake ()
		{
			_instance = this;

			_pages = new System.Collections.Generic.Dictionary<Type, Page>(pages.Length);

			foreach (var page in pages) {
				// A second page of the same type makes Add throw.
				_pages.Add(page.GetType(), page);
			}
			
			// The window starts hidden, so no page is current.
			gameObject.SetActive(false);
		}

		// only allow if DEBUG is defined, otherwise never compile into release build
		[System.Diagnostics.Conditional("DEBUG")]
		private void Validate ()
		{
			if ( _current ) {
				if ( !gameObject.activeSelf ) {
					throw new InvalidOperationException("current = " + _current.GetType().Name + ", but window not active");
				}
				if ( !_current.gameObject.activeSelf ) {
					throw new InvalidOperationException("current = " + _current.GetType().Name + ", but page not active");
				}
			} else {
				if ( gameObject.activeSelf ) {
					throw new InvalidOperationException("no current, but window active");
				}
				var active = System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Select(System.Linq.Enumerable.Where(pages, p => p.gameObject.activeSelf), p => p.GetType().Name));
				if ( active.Length > 0 ) {
					throw new InvalidOperationException("no current, but page(s) " + string.Join(", ", active) + " active");
				}
			}
		}


		/// <summary>
		/// The window is deactivated first, then the current page is deactivated and cleared.
		/// </summary>
		public void HideWindow ()
		{
			gameObject.SetActive(false);
			
			if ( _current ) {
				HideCurrent();
			}
		}

		private void HideCurrent ()
		{
			_current.SetActive(false);
			_current = null;
		}

		private void ShowWindow<T> (T t, Action<T> init) where T : Page
		{
			if (_current) {
				HideCurrent();
			}

			gameObject.SetActive(true);

			// _current is set before init runs, so a page that closes the window during init
			// clears it and the check below sees null.
			_current = t;

			// invoke optional initializer, check if window self-closed
			if (init != null) {
				init(t);
				if (_current == null) {
					Debug.LogWarning("Window " + typeof(T).Name + " self-closed after init()");
					return;
				}
			}

			// self-closing page might set current from T to something else
			// or null... if something else keep it open, if null return
			t.SetActive(true);
			if ( _current == null ) {
				Debug.LogWarning("Window " + typeof(T).Name + " self-closed after SetActive(true)");
				return;
			}

			UpdateWindow();
		}


		private T GetPage<T> () where T : Page
		{
			Page page;
			// The lookup uses the exact type T. A base type of a registered page is not found and
			// throws.
			if (!_pages.TryGetValue(typeof(T), out page)) {
				throw new InvalidOperationException("page not found (type = " + typeof(T) + ")");
			}

			// auto instantiate if necessary
			if (!page.IsInstantiated()) {
				page = content.AddInstance(page);
				_pages[typeof(T)] = page;
			}
			
			return page as T;
		}

		private System.Collections.Generic.Dictionary<Type, Page> _pages;

		private Page _current;

		/// <summary>
		/// Expects a current page. The title and preferred width and height come from that page.
		/// </summary>
		private void UpdateWindow ()
		{
			titleText.text = _current.GetTitle();

			var rect = _current.GetDimensions();

			contentLayout.preferredWidth = rect.width;
			contentLayout.preferredHeight = rect.height;
		}
	}
}
