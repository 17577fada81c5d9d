/*
 * Town camera controller that only calls the base HandleStandalone when it starts.
 */
using drataVio;
using scene;
using scene.map;

namespace drataVio.town
{
    public class GenericTownCameraController : ATownCameraController
    {
        private void Start()
        {
            HandleStandalone();
        }
    }
}
