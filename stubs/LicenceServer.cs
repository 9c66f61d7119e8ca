// Stand-in for the publisher's licence activation server, which cannot be had here. It always
// refuses, activation and confirmation alike, and says why.
namespace PublisherServices
{
    public class LicenceServer
    {
        public bool Activate(string key, string packageName, string fingerprint, out string reason)
        {
            reason = "Licence server stand-in: key " + key + " was not activated for " + packageName + ".";
            return false;
        }

        public bool Confirm(string key, string packageName, string fingerprint, out string reason)
        {
            reason = "Licence server stand-in: the activation of key " + key + " for " + packageName + " was not confirmed.";
            return false;
        }
    }
}
