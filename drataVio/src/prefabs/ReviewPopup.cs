/*
 * Review prompt whose buttons both deactivate it, which destroys it through OnDisable; the store
 * button also opens the app store.
 */
using drataVio;
using UnityEngine;

namespace prefabs
{
    public class ReviewPopup : MonoBehaviour
    {
        void OnDisable()
        {
            Destroy(gameObject);
        }

        public void CancelReview()
        {
            gameObject.SetActive(false);
        }

        public void SendToStore()
        {
            gameObject.SetActive(false);
            App.OpenStore();
        }
    }
}
