using UnityEngine;

namespace drataVio.scene.ui
{
  // highlight over a HUD element during the intro
  public class IntroOverlay : MonoBehaviour
  {
    public void Disable()
    {
      gameObject.SetActive(false);
    }
  }
}
