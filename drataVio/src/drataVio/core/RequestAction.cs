/*
 * Contract for a server request. Its name, binder, fields, headers and HTTP verb describe the
 * call. HTTP failures, JSON failures, and parsed error or success responses each arrive through
 * their own callback. Being SocketHttpCacheable, every action also supplies an identifier for
 * caching.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using drataVio.core.caching;

namespace drataVio.core
{
    public interface RequestAction<T> : SocketHttpCacheable where T : AResult
    {
        string GetName();
        SerializationBinder GetBinder();
        Dictionary<string, string> GetFields();
        Dictionary<string, string> GetHeaders();
        HttpMethod GetHttpMethod();

        void AddField(string fieldName, string value);
        void AddField(string fieldName, int value);
        void AddField(string fieldName, bool value);
        void AddHeader(string headerName, string value);

        void OnHttpError(SocketConnection.HttpSocketResponse response);
        void OnJsonError(Exception exception);
        void OnError(Response<T> response);
        void OnSuccess(Response<T> response);
    }
}
