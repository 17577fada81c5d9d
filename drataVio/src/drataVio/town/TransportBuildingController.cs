/*
 * Shows a transport building's wares icon only while its transport is unloading, coloured by the
 * town's current and maximum stock of that ware; with no transport the icon is hidden.
 */
using drataVio.core;
using drataVio.models;

namespace drataVio.town
{
    public class TransportBuildingController : BuildingController
    {
        public WaresIcon waresIcon;

        public void AdjustTransportIcon(Map.Transport transport)
        {
            if (transport == null)
            {
                waresIcon.SetActive(false);
                return;
            }
        
            var warestype = transport.wareType;
            waresIcon.SetActive(transport.IsUnloading());

            waresIcon.transform.localScale = UnityEngine.Vector3.one;
            waresIcon.AdjustColor(Models.town.wares[warestype], Models.town.maxWares[warestype]);
        }
    }
}
