/*
 * Base for outpost page sections: Prepare stores the section type, activates the object and only
 * then calls the subclass's Refresh, so Refresh always sees the new type.
 */
using UnityEngine;

namespace prefabs
{
    /// <summary>
    /// Section within Outpost page
    /// </summary>
    public abstract class AOutpostSection : MonoBehaviour
    {
        protected string _type;

        public void Prepare(string type)
        {
            _type = type;
            gameObject.SetActive(true);
            Refresh();
        }

        public void Disable()
        {
            gameObject.SetActive(false);
        }

        protected abstract void Refresh();
    }
}
