/*
 * Requests the transport history. Each entry has a ware type, a result string, an amount and a
 * timestamp.
 */
using System;

namespace drataVio.core.actions
{
    public sealed class GetTransports : AbstractAction<GetTransports.Result>
    {
        public GetTransports() : base("getTransports", HttpMethod.Get)
        {
        }


        public sealed class TransportEntry
        {
            public string wareType;
            public string result;
            public int amount;
            public DateTime dt;
        }

        public sealed class Result : AResult
        {
            public TransportEntry[] transports;
        }
    }
}
