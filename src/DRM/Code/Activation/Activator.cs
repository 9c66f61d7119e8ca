/*
 * Activates or confirms a licence key with the server for this device, and keeps an accepted key
 * with the device ID in PlayerPrefs under a name built from the package name. ShouldVerify and
 * ShouldReactivate choose between Verify and ReActivate from the stored device ID, while Activate
 * starts from a new key.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using PublisherServices;
using UnityEngine;

namespace SelbeRio.Interface.DRM.Code.Activation
{
    public enum ActivatorStatus
    {
        NOT_ACTIVATED, ACTIVATED
    }

    public class ActivationResult
    {
        public bool Error;
        public string Metadata;

        public override string ToString()
        {
            return (Error ? "error: " : "ok: ") + Metadata;
        }
    }

    /// <summary>
    /// The outdated V3 activation. A key that the licence server activates is stored with the
    /// device's ID; a stored activation is verified on that device and activated again on another.
    /// The server is asked on a background thread, and the result is raised from there.
    /// </summary>
    public class Activator
    {
        public event Action<ActivationResult> ActivationResultRecived;

        private readonly string packageName;

        public Activator(string packageName)
        {
            this.packageName = packageName;
        }

        public ActivatorStatus Status { get; private set; } = ActivatorStatus.NOT_ACTIVATED;

        private string storeKey
        {
            get { return packageName + ".V3_ACTIVATION"; }
        }

        // "key|device ID"
        private string[] stored
        {
            // Verify and ReActivate read index 0, so call them only after ShouldVerify or
            // ShouldReactivate has returned true, since both require the entry.
            get { return PlayerPrefs.GetString(storeKey).Split('|'); }
        }

        public bool ShouldVerify
        {
            get { return PlayerPrefs.HasKey(storeKey) && stored[1] == SystemInfo.deviceUniqueIdentifier; }
        }

        public bool ShouldReactivate
        {
            get { return PlayerPrefs.HasKey(storeKey) && !ShouldVerify; }
        }

        public void Activate(string key)
        {
            ask(key, false);
        }

        public void Verify()
        {
            ask(stored[0], true);
        }

        public void ReActivate()
        {
            ask(stored[0], false);
        }

        private void ask(string key, bool confirm)
        {
            string id = SystemInfo.deviceUniqueIdentifier;
            // This is captured on the calling thread so the PlayerPrefs write, a Unity main-thread
            // call, can be posted back there from the task.
            var mainThread = SynchronizationContext.Current;
            Task.Run(() =>
            {
                var server = new LicenceServer();
                string reason;
                bool accepted = confirm ? server.Confirm(key, packageName, id, out reason) : server.Activate(key, packageName, id, out reason);
                Status = accepted ? ActivatorStatus.ACTIVATED : ActivatorStatus.NOT_ACTIVATED;
                if (accepted)
                    mainThread.Post(_ => PlayerPrefs.SetString(storeKey, key + "|" + id), null);
                // This is raised on the worker thread, possibly before the posted write has run,
                // so handlers must move to the main thread before touching Unity.
                ActivationResultRecived?.Invoke(new ActivationResult { Error = !accepted, Metadata = reason });
            });
        }
    }
}
