/*
 * Gets an identifier for the device and hands it out through an event. A caller subscribes to
 * IDRecived and then calls RequestID; DeviceIDProvider dispatches from inside RequestID, so a
 * handler added after the call misses the ID. IDProviderFactory returns a new DeviceIDProvider on
 * every call.
 */
using System;
using SelbeRio.Interface.DRM.Common;
using UnityEngine;

namespace SelbeRio.Interface.DRM.Code.IDProviders
{
    public abstract class IDProviderBase
    {
        public event Action<string> IDRecived;

        public abstract void RequestID();

        protected void DispatchID(string id)
        {
            IDRecived?.Invoke(id);
        }
    }

    /// <summary>
    /// The device's unique identifier, or DRMErrors.InvalidID when it has none.
    /// </summary>
    public class DeviceIDProvider : IDProviderBase
    {
        public override void RequestID()
        {
            string id = SystemInfo.deviceUniqueIdentifier;
            DispatchID(string.IsNullOrEmpty(id) ? DRMErrors.InvalidID : id);
        }
    }

    public static class IDProviderFactory
    {
        /// <summary>
        /// This platform's provider.
        /// </summary>
        public static IDProviderBase GetProvider()
        {
            return new DeviceIDProvider();
        }
    }
}
