/*
 * Keeps one fingerprint per PlayerPrefs store. The first read hashes the device identifier with
 * SHA-256 into an uppercase hex string of 64 characters and saves it. Every later read returns the
 * saved string, even if the identifier has changed since.
 */
using System;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

namespace SelbeRio.Interface.DRM.Code.V4.Fingerprint.Storage
{
    /// <summary>
    /// This machine's fingerprint: made once from the device's identifier and kept in PlayerPrefs.
    /// </summary>
    public class WindowsFingerprintStorage
    {
        private const string PREFS_KEY = "DRM_FINGERPRINT";

        public static WindowsFingerprintStorage Instance { get; } = new WindowsFingerprintStorage();

        public string Fingerprint
        {
            get
            {
                if (!PlayerPrefs.HasKey(PREFS_KEY))
                    PlayerPrefs.SetString(PREFS_KEY, Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(SystemInfo.deviceUniqueIdentifier))));

                return PlayerPrefs.GetString(PREFS_KEY);
            }
        }
    }
}
