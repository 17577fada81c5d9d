/*
 * Holder for the bike item Quality enum: normal, empty or special.
 */
namespace drataVio.models.types
{
    public static class BikeItem
    {
        public enum Quality { normal, empty, special }
    }
}
