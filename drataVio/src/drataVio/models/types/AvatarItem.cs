/*
 * Holder for the avatar item Sex enum: male or female.
 */
namespace drataVio.models.types
{
    public static class AvatarItem
    {
        public enum Sex { male, female }
    }
}
