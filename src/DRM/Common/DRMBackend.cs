namespace SelbeRio.Interface.DRM.Common
{
    /// <summary>
    /// A licence backend. DRM asks it about support first, then, when supported, about purchase;
    /// each answer comes back through its event with the current value.
    /// </summary>
    public abstract class DRMBackend
    {
        public delegate void StatusUpdated(bool response, DRMBackend target);

        public event StatusUpdated SuportStatusUpdated;
        public event StatusUpdated PurchaseStatusUpdated;

        public abstract bool ShouldBeUsed { get; }
        public bool Supported { get; protected set; }
        public bool Purchased { get; protected set; }

        public abstract void Initialize(object param = null);
        public abstract void CleanUp();
        protected abstract void InternalQuerySupport();
        protected abstract void InternalQueryPurchaseStatus();

        public virtual void QuerySupport()
        {
            InternalQuerySupport();
        }

        /// <summary>
        /// An unsupported backend reports not purchased at once.
        /// </summary>
        public virtual void QueryPurchaseStatus()
        {
            if (!Supported)
            {
                Purchased = false;
                DispatchPurchased();
                return;
            }

            InternalQueryPurchaseStatus();
        }

        protected void DispatchSupport()
        {
            SuportStatusUpdated?.Invoke(Supported, this);
        }

        protected void DispatchPurchased()
        {
            PurchaseStatusUpdated?.Invoke(Purchased, this);
        }
    }
}
