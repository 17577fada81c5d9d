/*
 * Shape of a parsed server reply: a status code, a message, a result of type T, a set of model
 * objects and an array of server events.
 */
using drataVio.core.serverEvent;
using drataVio.models;

namespace drataVio.core
{
    public class Response
    {
        public enum StatusCode
        {
            OK,
            ERROR,
            ERROR_FEEDBACK,
            ERROR_BLOCKED,
            ERROR_UPDATE
        }

        /// <summary>
        /// Groups the model objects a reply can carry, one field per model.
        /// </summary>
        public class Models
        {
            public Localization i18n;
            public Constants con;
            public All all;
            public User user;
            public Town town;
            public Map map;
            public Group group;
            public Wares wares;
            public Payment payment;
        }
    }

    public class Response<T>
    {
        public Response.StatusCode statusCode;
        public string msg;
        public T result;
        public Response.Models models;
        public IServerEvent[] events;
    }
}
