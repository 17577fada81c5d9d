/*
 * Drives the build overlay panel. It opens on the strategic page, switches pages when a tab is
 * clicked, and slides out with a close sound when the background is clicked. Tabs and pages are
 * matched to a page tag by their Unity tags, so the matching tab gets the selected colour block
 * and only pages with that tag stay active. An animation event hides the panel when it fires
 * outside the fade-in state.
 */
using drataVio.core;

using UnityEngine;
using UnityEngine.UI;

using prefabs;



using scene;
using scene.audio;
using scene.transitions;
using scene.ui;

namespace prefabs
{
    public sealed class Build : MonoBehaviour
    {
        public Button[] tabs;
        public GameObject[] pages;
        public Animator animator;

        static readonly Color ACTIVE_BG_COLOR = new Color32(40, 80, 100, 255);
        static readonly Color INACTIVE_BG_COLOR = new Color32(42, 41, 39, 255);
        static readonly Color HIGHLIGHT_BG_COLOR = new Color32(126, 126, 126, 255);
        static readonly Color PRESSED_BG_COLOR = new Color32(100, 199, 244, 255);

        /// <summary>
        /// Selected tabs pass null highlight and pressed colours, while unselected tabs get grey
        /// highlight and light blue pressed colours.
        /// </summary>
        static readonly UnityEngine.UI.ColorBlock SELECTED = Utilities.SimpleColorBlock(ACTIVE_BG_COLOR, null, null);
        static readonly UnityEngine.UI.ColorBlock NON_SELECTED = Utilities.SimpleColorBlock(INACTIVE_BG_COLOR, HIGHLIGHT_BG_COLOR, PRESSED_BG_COLOR);

        private void Start()
        {
            ShowPage("build_strategic");
        }

        /// <summary>
        /// Called from an animation event. The object stays active only while BuildFadeIn is the
        /// current state, so an event fired during BuildFadeOut deactivates the panel.
        /// </summary>
        public void MaybeHide(AnimationEvent e)
        {
            gameObject.SetActive(e.animatorStateInfo.IsName("BuildFadeIn"));
        }

        public void OnBackgroundClick()
        {
            SlideOut();
        }

        public void SlideOut()
        {
            Sound.WINDOW_CLOSE.Play();
            animator.Play("BuildFadeOut");
        }

        public void OnBuildTabClick(string pageTag)
        {
            Sound.BUTTON.Play();
            ShowPage(pageTag);
        }

        public void ShowPage(string pageTag)
        {
            // Activates first, so opening a page also shows the panel when it was hidden.
            gameObject.SetActive(true);

            foreach (Button i in tabs)
            {
                i.colors = i.CompareTag(pageTag) ? SELECTED : NON_SELECTED;
            }

            foreach (GameObject i in pages)
            {
                i.SetActive(i.CompareTag(pageTag));
            }
        }

        public static bool IsVisible()
        {
            return UiController.overlay.build.gameObject.activeSelf;
        }
    }
}
