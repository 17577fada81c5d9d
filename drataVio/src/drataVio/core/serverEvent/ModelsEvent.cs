/*
 * A notice with no data. Fire passes this instance to the static On handlers when any exist.
 */
namespace drataVio.core.serverEvent
{
    public class ModelsEvent : IServerEvent
    {
        public delegate void OnModelsEventDelegate(ModelsEvent e);
        public static event OnModelsEventDelegate On;

        public void Fire()
        {
            if (On != null)
            {
                On(this);
            }
        }
    }
}
