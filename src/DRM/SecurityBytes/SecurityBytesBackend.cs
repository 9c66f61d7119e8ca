/*
 * A backend that never takes part. ShouldBeUsed is false, so DRM skips it. If it is queried
 * anyway, the public query overrides immediately dispatch unsupported and not purchased
 * themselves.
 */
using System;
using SelbeRio.Interface.DRM.Common;
using UnityEngine;

namespace SelbeRio.Interface.DRM.SecurityBytes
{
    [Obsolete]
    class SecurityBytesBackend : DRMBackend
    {
        public override bool ShouldBeUsed
        {
            get { return false; }
        }

        public override void Initialize(object param = null)
        {
        }

        protected override void InternalQueryPurchaseStatus()
        {
        }

        protected override void InternalQuerySupport()
        {
            Supported = false;
            DispatchSupport();
        }

        public override void CleanUp()
        {
        }

        public override void QueryPurchaseStatus()
        {
            Debug.Log("Returning false");
            Purchased = false;
            DispatchPurchased();
        }

        public override void QuerySupport()
        {
            Supported = false;
            DispatchSupport();
        }
    }
}
