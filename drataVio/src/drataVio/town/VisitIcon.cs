/*
 * Spins the rotator 100 degrees per second about its local z axis and forwards clicks to its
 * decoration's visit handler.
 */
using drataVio.core;
using UnityEngine;

namespace drataVio.town
{
    public class VisitIcon : MonoBehaviour
    {
        public MeshFilter rotator;
        public VisitableDecorationController decorationController;

        void Update()
        {
            rotator.transform.Rotate(0, 0, Time.deltaTime * 100);
        }

        public void OnClick()
        {
            decorationController.OnClickVisit();
        }
    }
}
