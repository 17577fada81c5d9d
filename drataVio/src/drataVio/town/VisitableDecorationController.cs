/*
 * Decoration that shows either a visit icon, while another profile's town is displayed, or a money
 * wares icon in the user's own town, and opens the visit or visitors page on click. Its constants
 * entry is only looked up when constants change after Init subscribed, so until then
 * _townDecoration is unset.
 */
using System;
using System.Linq;
using drataVio.core;
using drataVio.models;
using drataVio.models.profiles;
using prefabs;
using UnityEngine;

namespace drataVio.town
{
    public class VisitableDecorationController : DecorationController
    {
        public DecorationWaresIcon waresIcon;
        public GameObject visitIcon;

        private Constants.TownDecoration _townDecoration;
        private IUserProfileable _user;

        public void Init()
        {
            ChangeEventSource<Constants>.Changed += OnConstantsChanged;
        }

        void OnConstantsChanged()
        {
            _townDecoration = Models.con.townDecorations[decorationID];
        }
    
        /// <summary>
        /// Remembers the profile last evaluated, so visit icons and the visit page refer to it.
        /// </summary>
        public override bool MaybeShow(IUserProfileable user)
        {
            _user = user;
            return base.MaybeShow(user);
        }

        public void AdjustVisitIcon(bool interactable)
        {
            if (!visitIcon) throw new InvalidOperationException("AdjustVisitIcon() for " + _townDecoration.GetName() + " - visitIcon not set");
            waresIcon.SetActive(false);
            // The visit icon appears only when interactable and at least one of the decoration's
            // ware keys is missing from the user's town visits.
            visitIcon.SetActive(interactable && _townDecoration.wares.Any(w => !_user.townVisits.ContainsKey(w.Key)));
        }

        public void AdjustWaresIcon(int decorationWares)
        {
            if (!waresIcon) throw new InvalidOperationException("AdjustWaresIcon() for " + _townDecoration.GetName() + " - waresIcon not set");
            // Each Adjust method turns off the other icon, so at most one of the two is shown.
            visitIcon.SetActive(false);

            // Zero or negative amounts hide the icon.
            if (decorationWares <= 0)
            {
                waresIcon.SetActive(false);
                return;
            }
        
            waresIcon.AdjustRotation(decorationWares);

            waresIcon.AdjustColor(Models.town.wares["money"], Models.town.maxWares["money"]);
            waresIcon.SetActive(true);

            waresIcon.transform.localScale = UnityEngine.Vector3.one;
        }

        public int GetPosition()
        {
            return _townDecoration.position;
        }
    
        public void OnClickVisit()
        {
            if (_user == null) throw new InvalidOperationException("OnClickVisit() for " + _townDecoration.GetName() + " - _user not set");
            Window.Show<VisitDecorationPage>(p => p.Init(_user, _townDecoration));
        }
    
        public void OnClickShowVisitors()
        {
            Window.Show<VisitorsPage>(p => p.Init(_townDecoration));
        }
    }
}
