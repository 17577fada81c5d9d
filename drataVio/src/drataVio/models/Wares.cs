/*
 * Change-event model holding ware counts keyed by building name and by decoration id.
 */
using System.Collections.Generic;

namespace drataVio.models
{
    public sealed class Wares : ChangeEventSource<Wares>
    {
        public const int DECORATION_MAX_WARES = 1000;

        public override Models.Types type => Models.Types.wares;

        public Dictionary<string, int> buildings;
        public Dictionary<int, int> decorations;
    }
}
