/*
 * Holder for the happening Status enum: active, warmup or cooldown.
 */
namespace drataVio.models.types
{
    public static class Happening
    {
        public enum Status { active, warmup, cooldown }
    }
}
