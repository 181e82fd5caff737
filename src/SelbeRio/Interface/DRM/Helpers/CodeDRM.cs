using UnityEngine;
using SelbeRio.Android;

namespace SelbeRio.Interface.DRM.Helpers
{
    /// <summary>
    /// The licence key check: asks the activation server through Activator whether this machine
    /// was activated. Only an ACTIVATED answer counts as bought.
    /// </summary>
    public class CodeDRM : DRMBackEnd
    {
        private MonoBehaviour drm;
        private Activator activator;

        public CodeDRM(MonoBehaviour drm)
        {
            this.drm = drm;
        }

        public override void Initialize()
        {
            activator = new Activator(drm);
            activator.ActivationStatusChanged += activationStatusChanged;
        }

        public override void QuerySupport()
        {
            setSupported(true);
        }

        public override void QueryPurchaseStatus()
        {
            activator.checkActivation();
        }

        private void activationStatusChanged(Activator.Status status, Activator target)
        {
            setPurchased(status == Activator.Status.ACTIVATED);
        }
    }
}
