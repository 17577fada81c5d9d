/*
 * One row of the transport report list. From an entry's result string and ware type, it picks the
 * result icon, a signed and colored amount, the ware icon, a localized message, a natural date and
 * a state icon. SetData caches the result and type, then each setter reads them.
 */
using drataVio.core;
using drataVio.core.actions;
using drataVio.models;
using scene;
using UnityEngine;
using UnityEngine.UI;

namespace prefabs
{
    public class TransportEntry : InfiniteScroller<GetTransports.TransportEntry>.Entry
    {
        /// <summary>
        /// Light grey for ordinary amounts, red for losses and blocks.
        /// </summary>
        private static readonly Color _successColor = new Color32(235, 235, 235, 255);
        private static readonly Color _failureColor = new Color32(195, 95, 95, 255);

        /// <summary>
        /// A half turn about the Y axis that mirrors the icon horizontally, used for arrival and
        /// return rows.
        /// </summary>
        private static readonly Quaternion _rotated = Quaternion.Euler(0, 180, 0);
        private static readonly Quaternion _nonRotated = Quaternion.identity;

        public Image resultIcon;
        public Text resultText;
        public Text amount;
        public Image wareIcon;
        public Text dt;
        public Image stateIcon;
        public Sprite returnIcon;
        public Sprite razziaIcon;
        public Sprite patrolIcon;
        public Sprite blockIcon;
        public Sprite robberyIcon;

        private GetTransports.TransportEntry _data;

        private string _result;
        private string _type;

        public override void SetData(GetTransports.TransportEntry data)
        {
            _data = data;

            _result = _data.result;
            _type = _data.wareType;

            SetResultIcon();
            SetAmount();
            SetWareIcon();
            SetMessage();
            SetDate();
            SetStateIcon();
        }

        private void SetResultIcon()
        {
            if (_result == "arrival")
            {
                // Arrival and unload rows show the ware's transport or depot building icon, found
                // by the ware type plus a suffix.
                resultIcon.sprite = ResourceHolder.buildingIconsNamed[_type + "Transport"];
            }
            else if (_result == "unload")
            {
                resultIcon.sprite = ResourceHolder.buildingIconsNamed[_type + "Depot"];
            }
            else if (_result == "return")
            {
                resultIcon.sprite = returnIcon;
            } 
            else if (_result == "block" || _result == "unblock")
            {
                resultIcon.sprite = blockIcon;
            }
            else if (_result == "robbery")
            {
                resultIcon.sprite = robberyIcon;
            }
            else
            {
                // Any result not matched above gets the razzia icon, unless it is "patrol".
                resultIcon.sprite = (_result == "patrol") ? patrolIcon : razziaIcon;
            }

            // Only arrival and return rows are mirrored; every other result gets the identity
            // rotation.
            resultIcon.transform.rotation = (_result == "arrival" || _result == "return") 
                ? _rotated : _nonRotated;
        }

        private void SetAmount()
        {
            // Razzia, patrol, block and robbery use the failure color, and all of them except
            // block also get a minus sign. For example, a patrol entry of 40 reads "-40".
            amount.color = (_result == "razzia" || _result == "patrol" || _result == "block" || _result == "robbery") 
                ? _failureColor : _successColor;
            amount.text = ((_result == "razzia" || _result == "patrol" || _result == "robbery") ? "-" : "") + _data.amount;
        }

        private void SetMessage()
        {
            // Each result string needs its own localization key.
            resultText.text = Models.i18n.Get("outpost.list.result." + _result);
        }

        private void SetDate()
        {
            // The entry time is converted to local time before natural formatting.
            dt.text = Utilities.GetNaturalTime(_data.dt.ToLocalTime(), true);
        }

        private void SetWareIcon()
        {
            wareIcon.sprite = ResourceHolder.resourcesNamed[_type];
        }

        private void SetStateIcon()
        {
            // HACK: starts with map sprite
            if (_result == "razzia")
            {
                stateIcon.sprite = ResourceHolder.mapImagesNamed[0];
            }
            else
            {
                // Other results show the image of the ware's current outpost from the live map,
                // not an image stored in the entry.
                stateIcon.sprite = ResourceHolder.mapImagesNamed[Models.map.transports[_type].outpostID];
            }
        }
    }
}
