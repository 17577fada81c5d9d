/*
 * Supplies a per-install device ID, a stored token and details about the device. Each Get builds a
 * fresh instance that reads the ID and token from DataStore. The ID is created once as a GUID and
 * stored, so later instances return the same value. MaybeUpdate persists a new token so the next
 * instance starts with it.
 */
using System;
using UnityEngine;

namespace drataVio.core
{
    public class DeviceIdentifier
    {
        private const string UDID_KEY = "device.udid";
        private const string TOKEN_KEY = "device.token";

        private readonly string _udid;
        private string _token;

        private DeviceIdentifier()
        {
            _udid = DataStore.GetString(UDID_KEY, "");
            if (string.IsNullOrEmpty(_udid))
            {
                // The "N" format gives 32 hex digits without hyphens.
                _udid = Guid.NewGuid().ToString("N");
                DataStore.SetString(UDID_KEY, _udid);
            }
            _token = DataStore.GetString(TOKEN_KEY, "");
        }

        public static DeviceIdentifier Get()
        {
            return new DeviceIdentifier();
        }

        public string GetUdid()
        {
            return _udid;
        }

        public string GetUdidType()
        {
            return "uuid";
        }

        public string GetPlatformName()
        {
            return Application.platform.ToString();
        }

        public object GetAdditionalDeviceInfos()
        {
            return new
            {
                os = Environment.OSVersion.ToString(),
                language = Application.systemLanguage.ToString(),
                version = App.APP_VERSION
            };
        }

        public string GetToken()
        {
            return _token;
        }

        public void MaybeUpdate(string token)
        {
            // Empty or unchanged tokens are ignored, so neither causes a DataStore write.
            if (string.IsNullOrEmpty(token) || token == _token) { return; }
            _token = token;
            DataStore.SetString(TOKEN_KEY, token);
        }
    }
}
