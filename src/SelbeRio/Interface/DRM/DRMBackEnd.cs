using UnityEngine.Events;

namespace SelbeRio.Interface.DRM
{
    /// <summary>
    /// One way of checking that the full version was bought. Initialize first; QuerySupport
    /// answers through SuportStatusUpdated, QueryPurchaseStatus through PurchaseStatusUpdated.
    /// </summary>
    public abstract class DRMBackEnd
    {
        public event UnityAction<bool> SuportStatusUpdated;
        public event UnityAction<bool> PurchaseStatusUpdated;

        public abstract void Initialize();
        public abstract void QuerySupport();
        public abstract void QueryPurchaseStatus();

        protected void setSupported(bool supported)
        {
            if (SuportStatusUpdated != null)
                SuportStatusUpdated(supported);
        }

        protected void setPurchased(bool purchased)
        {
            if (PurchaseStatusUpdated != null)
                PurchaseStatusUpdated(purchased);
        }
    }
}
