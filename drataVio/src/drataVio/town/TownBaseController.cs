/*
 * While this component is enabled, the referenced townBase object is moved onto this object's
 * position and shown; disabling hides it and puts it back where it was.
 */
using UnityEngine;

namespace drataVio.town
{
    public class TownBaseController : MonoBehaviour
    {
        public GameObject townBase;

        private Vector3 _startingPos;

        void OnEnable()
        {
            _startingPos = townBase.transform.position;
            townBase.transform.position = transform.position;
            townBase.SetActive(true);
        }

        void OnDisable()
        {
            townBase.SetActive(false);
            townBase.transform.position = _startingPos;
        }
    }
}
