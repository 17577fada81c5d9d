/*
 * Fullscreen subpage that only supplies its localized "account" title.
 */
using drataVio.models;
using UnityEngine;

namespace prefabs.settings
{
    public class AccountPage : AFullscreenSubpage
    {

        public override string GetTitle()
        {
            return Models.i18n.Get("account");
        }
    }
}
