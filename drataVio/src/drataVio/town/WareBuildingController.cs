/*
 * Shows a ware building's icon once its stored wares exceed 1% of the town's maximum production of
 * its resource, for example more than 5 with a maximum of 500; the icon is then rotated and
 * coloured from the model.
 */
using drataVio.core;
using drataVio.models;

namespace drataVio.town
{
    public class WareBuildingController : BuildingController
    {
        public WaresIcon waresIcon;

        public void AdjustWaresIcon(string buildingType)
        {
            var b = Models.town.buildings[buildingType];
            var resource = b.GetCon().resource;

            double max = Models.town.maxProduction[resource];
            waresIcon.SetActive(b.wares > 0.01 * max);

            waresIcon.transform.localScale = UnityEngine.Vector3.one;
            waresIcon.AdjustRotation(b);
            waresIcon.AdjustColor(Models.town.wares[resource], Models.town.maxWares[resource]);
        }
    }
}
