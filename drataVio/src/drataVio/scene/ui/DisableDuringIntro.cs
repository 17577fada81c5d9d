using UnityEngine;

namespace drataVio.scene.ui
{
  // marks a HUD element that MainHUD hides while the intro runs
  public class DisableDuringIntro : MonoBehaviour
  {
  }
}
