/*
 * Decides whether the product is activated by pairing an ID provider, chosen by a factory at
 * construction, with an activator built for the configured package name. Initialize subscribes to
 * the provider, requests an ID and creates the activator. Support is dispatched only after both
 * the base support query and the ID answer have happened, in either order. A purchase query starts
 * verification or reactivation, whose result event later sets Purchased from the activator's
 * status. When neither applies, it reports not purchased at once.
 */
using SelbeRio.Common.Logging;
using SelbeRio.Data;
using SelbeRio.Interface.DRM.Code.Activation;
using SelbeRio.Interface.DRM.Code.IDProviders;
using SelbeRio.Interface.DRM.Common;
using UnityEngine;

namespace SelbeRio.Interface.DRM.Code
{
    class CodeDRMBackend : DRMBackend
    {
        public override bool ShouldBeUsed
        {
            get { return true; }
        }

        /// <summary>
        /// Set once the ID provider has answered. This is one of the two flags
        /// InternalDispatchSupport waits for.
        /// </summary>
        private bool SupportAnswerRecived;
        private bool CalledSupportQuery;

        private Activator Activator;
        private readonly IDProviderBase IDProvider;

        public CodeDRMBackend()
        {
            IDProvider = IDProviderFactory.GetProvider();
        }

        /// <summary>
        /// An error result is only logged. Purchased comes from the activator's status rather than
        /// from the result, so only ACTIVATED counts as purchased.
        /// </summary>
        private void Activator_ActivationResultRecived(ActivationResult result)
        {
            if (result.Error)
                EDULogger.LogError(string.Format("Got activatior error: {0}", result.Metadata), "DRM");

            EDULogger.Log("Got activation result: " + result, "DRM");
            EDULogger.Log("Activator status: " + Activator.Status, "DRM");

            Purchased = Activator.Status == ActivatorStatus.ACTIVATED;

            DispatchPurchased();
        }

        public override void Initialize(object param = null)
        {
            EDULogger.LogWarning("CodeDRMV3 Init (OUTDATED)", "DRM");

            // Without a provider no ID can ever arrive, so support is marked false here and no
            // activator is created.
            if (IDProvider == null)
            {
                Supported = false;
                return;
            }

            // The handler is attached before RequestID, so an answer raised while the request is
            // still running is not missed.
            IDProvider.IDRecived += IDProvider_IDRecived;
            IDProvider.RequestID();

            Activator = new Activator(ProductConfig.getInstance().PACKAGE_NAME);
            Activator.ActivationResultRecived += Activator_ActivationResultRecived;
        }

        public override void CleanUp()
        {
            IDProvider.IDRecived -= IDProvider_IDRecived;
            Activator.ActivationResultRecived -= Activator_ActivationResultRecived;
        }

        /// <summary>
        /// An empty, whitespace or DRMErrors.InvalidID answer marks the backend unsupported. Either
        /// way the answer flag is set, so support can be dispatched once the query has also run.
        /// </summary>
        private void IDProvider_IDRecived(string ID)
        {
            SupportAnswerRecived = true;
            Supported = !string.IsNullOrWhiteSpace(ID) && ID != DRMErrors.InvalidID;
            InternalDispatchSupport();
        }

        /// <summary>
        /// At most one of verify or reactivate runs per query, and its outcome arrives later
        /// through the activator's result event. If either throws, the exception is logged and
        /// nothing is dispatched. If neither applies, the code below reports false at once.
        /// </summary>
        protected override void InternalQueryPurchaseStatus()
        {
            EDULogger.Log("Activation process checking for status", "DRM");
            try
            {
                if (Activator.ShouldVerify)
                {
                    Activator.Verify();
                    return;
                }

                if (Activator.ShouldReactivate)
                {
                    Activator.ReActivate();
                    return;
                }
            }
            catch (System.AccessViolationException e)
            {
                EDULogger.LogException(e, "DRM");
                return;
            }
            catch (System.Exception e)
            {
                EDULogger.LogException(e, "DRM");
                return;
            }
            
            Purchased = false;
            DispatchPurchased();
        }

        private void KeyHelper_OnKeyRecived(string key, string error)
        {
            if (!string.IsNullOrWhiteSpace(key))
                Activator.Activate(key);
            Purchased = false;
        }

        protected override void InternalQuerySupport()
        {
            EDULogger.Log("Checking if activation is supported!", "DRM");
            CalledSupportQuery = true;
            // Supported is set both here and in the ID answer, so whichever runs last decides the
            // dispatched value.
            Supported = IDProvider != null;
            InternalDispatchSupport();
        }

        /// <summary>
        /// Dispatches support only when both the query and the ID answer have happened. Whichever
        /// of the two comes second triggers the dispatch.
        /// </summary>
        private void InternalDispatchSupport()
        {
            if (!CalledSupportQuery || !SupportAnswerRecived)
                return;

            DispatchSupport();
        }
    }
}
