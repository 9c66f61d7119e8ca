using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using PublisherServices;
using SelbeRio.Interface.DRM.Code.V4.Fingerprint.Storage;
using UnityEngine;

namespace SelbeRio.Interface.DRM.Code.V4.Activation
{
    public enum ActivationStatusCode
    {
        SUCCESSFULLY_ACTIVATED, ACTIVATION_REFUSED
    }

    /// <summary>
    /// An activation: the key, its package and the machine's fingerprint, saved as
    /// persistentDataPath/folder/activation.json.
    /// </summary>
    public class ActivationRecord
    {
        private const string FILE_NAME = "activation.json";

        public string key;
        public string packageName;
        public string fingerprint;

        private static string pathIn(string folder)
        {
            return Path.Combine(Application.persistentDataPath, folder, FILE_NAME);
        }

        public void Save(string folder)
        {
            var path = pathIn(folder);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, JsonUtility.ToJson(this));
        }

        /// <summary>
        /// The saved activation, or null when there is none.
        /// </summary>
        public static ActivationRecord Load(string folder)
        {
            var path = pathIn(folder);
            return File.Exists(path) ? JsonUtility.FromJson<ActivationRecord>(File.ReadAllText(path)) : null;
        }
    }

    public static class Activation
    {
        /// <summary>
        /// Asks the licence server to activate the key for this machine on a background thread,
        /// and calls back on the main thread, on a later frame, with the status, the activation
        /// and the server's reason for a refusal.
        /// </summary>
        public static void Activate(string key, string packageName, WindowsFingerprintStorage storage,
            Action<ActivationStatusCode, ActivationRecord, string> callback)
        {
            var mainThread = SynchronizationContext.Current;
            var record = new ActivationRecord { key = key, packageName = packageName, fingerprint = storage.Fingerprint };
            Task.Run(() =>
            {
                bool accepted = new LicenceServer().Activate(key, packageName, record.fingerprint, out string reason);
                var code = accepted ? ActivationStatusCode.SUCCESSFULLY_ACTIVATED : ActivationStatusCode.ACTIVATION_REFUSED;
                mainThread.Post(_ => callback(code, record, accepted ? "" : reason), null);
            });
        }
    }
}
