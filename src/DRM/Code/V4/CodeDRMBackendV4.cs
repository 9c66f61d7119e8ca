using System.Threading.Tasks;
using PublisherServices;
using SelbeRio.Common.Logging;
using SelbeRio.Interface.DRM.Code.V4.Activation;
using SelbeRio.Interface.DRM.Code.V4.Fingerprint.Storage;
using SelbeRio.Interface.DRM.Common;

namespace SelbeRio.Interface.DRM.Code.V4
{
    /// <summary>
    /// Licence check by key: supported when this machine has a fingerprint, purchased only when
    /// the licence server confirms the activation saved in the save folder. The server is asked
    /// on a background thread, so that answer comes from there.
    /// </summary>
    public class CodeDRMBackendV4 : DRMBackend
    {
        private DRMV4Param param;

        public override bool ShouldBeUsed
        {
            get { return true; }
        }

        public override void Initialize(object param = null)
        {
            this.param = (DRMV4Param)param;
        }

        public override void CleanUp()
        {
        }

        protected override void InternalQuerySupport()
        {
            Supported = !string.IsNullOrEmpty(WindowsFingerprintStorage.Instance.Fingerprint);
            DispatchSupport();
        }

        protected override void InternalQueryPurchaseStatus()
        {
            var saved = ActivationRecord.Load(param.saveFolder);
            if (saved == null)
            {
                Purchased = false;
                DispatchPurchased();
                return;
            }

            string fingerprint = WindowsFingerprintStorage.Instance.Fingerprint;
            Task.Run(() =>
            {
                Purchased = new LicenceServer().Confirm(saved.key, param.packageName, fingerprint, out string reason);
                if (!Purchased)
                    EDULogger.LogWarning("Activation not confirmed: " + reason, "DRM");
                DispatchPurchased();
            });
        }
    }
}
