/*
 * Sets the Text on the same GameObject to the localized string for _key, upper-cased if requested,
 * whenever Localization changes while the component is enabled; enabling it doesn't refresh the
 * text.
 */
using drataVio.models;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace drataVio.core
{
    public class Translator : MonoBehaviour
    {
        public string _key;
        public bool _upperCase;

        void OnEnable()
        {
            ChangeEventSource<Localization>.Changed += OnLocalizationChanged;
        }

        void OnDisable()
        {
            ChangeEventSource<Localization>.Changed -= OnLocalizationChanged;
        }
        
        private void OnLocalizationChanged()
        {
            Refresh();
        }

        /// <summary>
        /// Throws when no localization is loaded or _key is empty. Without a Text component it does
        /// nothing.
        /// </summary>
        private void Refresh()
        {
            if (Models.i18n == null)
                throw new InvalidOperationException("Models.i18n not set on Localization.Changed");
            if (String.IsNullOrEmpty(_key))
                throw new ArgumentNullException("_key isn't set for " + gameObject.GetPath());
                
            Text t = GetComponent<Text>();
            if (t != null)
                t.text = _upperCase ? Models.i18n.Get(_key).ToUpper() : Models.i18n.Get(_key);
        }
    }
}
