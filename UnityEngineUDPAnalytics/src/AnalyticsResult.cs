/*
 * Defines fixed integer result codes that analytics calls can return.
 */
using UnityEngine;

namespace UnityEngine.UDP.Analytics
{
    public enum AnalyticsResult
    {
        kOk = 0,
        kError = 1,
        kNotInitialized = 2,
        kInvalidData = 3
    };
}
