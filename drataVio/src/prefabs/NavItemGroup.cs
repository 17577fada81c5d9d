/*
 * Tab-bar style switching among NavItems: switching presses the new item and unpresses the
 * previous one. Awake links every listed item back to this group. Clicks go through the registered
 * listener, which receives a NavigationEvent and may cancel it, while SetCurrent switches directly
 * without asking the listener. OnNavItemClick calls the listener without a null check, so Register
 * must have been called before the first click on a non-current item.
 */
using System;
using System.Diagnostics;
using drataVio.core;
using UnityEngine;

namespace prefabs
{
    /// <summary>
    /// Handed to the listener before a click switches items; calling Cancel keeps the current item.
    /// wasCancelled starts false.
    /// </summary>
    public sealed class NavigationEvent {
        public bool wasCancelled { get; private set; }

        public readonly NavItem previousItem;
        public readonly NavItem currentItem;

        public NavigationEvent(NavItem previousItem, NavItem currentItem)
        {
            this.previousItem = previousItem;
            this.currentItem = currentItem;
        }

        public void Cancel()
        {
            wasCancelled = true;
        }
    }

    public class NavItemGroup : MonoBehaviour
    {
        public NavItem[] navItems;

        public NavItem current { get; private set; }

        INavigationChangeListener _listener;

        private void Awake()
        {
            foreach (var item in navItems)
            {
                item.Register(this);
            }
        }
        
        [Conditional("DEBUG")]
        private void SetCurrentDebug(Func<NavItem, bool> navItemSelector)
        {
            var numMatching = 0;
            foreach (var item in navItems) {
                if (navItemSelector(item))
                {
                    numMatching++;
                }
            }
            if (numMatching != 1)
            {
                throw new InvalidOperationException("numMatching = " + numMatching);
            }
        }

        [Conditional("DEBUG")]
        void AwakeDebug()
        {
            var numNonCurrentPressed = 0;
            foreach (var item in navItems) {
                if (item.IsPressed() && item != current) {
                    numNonCurrentPressed++;
                }
            }
            if (numNonCurrentPressed > 0) 
            {
                throw new InvalidOperationException("numNonCurrentPressed = " + numNonCurrentPressed);
            }
        }

        /// <summary>
        /// Bypasses the listener, so no NavigationEvent is raised and no sound plays.
        /// </summary>
        public void SetCurrent(NavItem navItem)
        {
            SwitchToCurrent(navItem);
        }

        /// <summary>
        /// Switches to the first item the selector accepts; if none match, current stays unchanged.
        /// </summary>
        public void SetCurrent(Func<NavItem, bool> navItemSelector)
        {
            foreach (var item in navItems)
            {
                if (navItemSelector(item))
                {
                    SwitchToCurrent(item);
                    return;
                }
            }
        }

        public void OnNavItemClick(NavItem navItem)
        {
            // Clicking the item that is already current is ignored before any sound or listener
            // call.
            if (navItem == current)
            {
                return;
            }
            
            scene.audio.Sound.BUTTON.Play();
            
            var navigationEvent = new NavigationEvent(current, navItem);
            // previousItem is null when no item has been made current yet.
            _listener.OnNavigationChange(navigationEvent);

            if (navigationEvent.wasCancelled) {
                return;
            }
            
            SwitchToCurrent(navItem);
        }

        private void SwitchToCurrent(NavItem navItem)
        {
            // Returning early keeps the current item from being unpressed and then pressed again.
            if (navItem == current)
            {
                return;
            }
            
            // switching, so turn off the item before
            if (current) {
                current.SetPressed(false);
            }
            
            current = navItem;
            current.SetPressed(true);
        }

        public void Register(INavigationChangeListener listener)
        {
            // Only one listener is kept; a later Register replaces the earlier one.
            _listener = listener;
        }
    }
}
