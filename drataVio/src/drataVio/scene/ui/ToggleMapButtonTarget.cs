/*
 * The two targets a map toggle button can point at: TOWN or MAP.
 */
namespace drataVio.scene.ui
{
  public enum ToggleMapButtonTarget
  {
    TOWN,
    MAP
  }
}
