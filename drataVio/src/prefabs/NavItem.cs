/*
 * Clickable navigation entry that forwards clicks to its registered NavItemGroup and shows either
 * its enabled or its disabled visual. Hovering raises the disabled visual to full opacity and
 * leaving lowers it to 0.7; SetPressed swaps the two visuals and resets that dimming. IsPressed
 * reads the enabled visual's active flag, so the visuals themselves hold the pressed state.
 */
using drataVio.core;
using UnityEngine;
using UnityEngine.EventSystems;

namespace prefabs
{
    public class NavItem : MonoBehaviour, IPointerClickHandler, IPointerEnterHandler, IPointerExitHandler
    {
        public GameObject enabledState;
        public CanvasGroup disabledState;

        [Tooltip("Meant to be used by listeners, will normally default to an AFullscreenSubpage")]
        public GameObject payload;
    
        private NavItemGroup _navItemGroup;

        public void Register(NavItemGroup navItemGroup)
        {
            _navItemGroup = navItemGroup;
        }
    
        public void OnPointerClick(PointerEventData eventData)
        {
            // Register must have run first; NavItemGroup does this for its items in Awake.
            _navItemGroup.OnNavItemClick(this);
        }
        
        public void OnPointerEnter(PointerEventData eventData)
        {
            disabledState.alpha = 1f;
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            disabledState.alpha = 0.7f;
        }

        public bool IsPressed() 
        {
            return enabledState.activeSelf;
        }

        public T GetPayloadAs<T>() where T : Component
        {
            return payload.GetComponent<T>();
        }

        public void SetPressed(bool pressed)
        {
            enabledState.SetActive(pressed);
            disabledState.SetActive(!pressed);
            if (!pressed)
            {
                disabledState.alpha = 0.7f;
            }
        }
    }
}
