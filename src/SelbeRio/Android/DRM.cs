/*
 * Works through DRM backends in order to decide whether the full version is owned, then loads the
 * "Interface" scene. For each backend it calls Initialize, then QuerySupport. A supported backend
 * is asked for purchase status. A purchase sets OwnsFullVersion to true and loads the scene, while
 * unsupported or unpurchased moves on to the next backend. When none are left, OwnsFullVersion is
 * set to false and the scene loads. The backend events carry no index, so currentBackendIndex
 * tracks which one is being asked.
 */
using UnityEngine;
using SelbeRio.Interface.DRM.Helpers;
using SelbeRio.Interface.DRM;
using SelbeRio.Data;
using UnityEngine.Events;
using SelbeRio.Interface.Navigation;

namespace SelbeRio.Android {
    public class DRM : MonoBehaviour {

        private DRMBackEnd[] availableBackends = new DRMBackEnd[0];
        private int currentBackendIndex;

        private void Start() {
            // The handlers are attached to every backend before the first one is queried, so
            // answers reaching the handlers are not missed.
            availableBackends = new DRMBackEnd[]{new CodeDRM(this)};
            foreach (DRMBackEnd backend in availableBackends) {
                backend.SuportStatusUpdated += this.Backend_SuportStatusUpdated;
                backend.PurchaseStatusUpdated += this.Backend_PurchaseStatusUpdated;
            }
            availableBackends[0].Initialize();
            availableBackends[0].QuerySupport();
        }

        private void Backend_PurchaseStatusUpdated(bool purchased) {
            if (purchased) {
                SaveDataManager.getInstance().OwnsFullVersion = true;
                loadInterface();
            } else {
                moveToNext();
            }
        }

        private void Backend_SuportStatusUpdated(bool supported) {
            if (!supported) {
                moveToNext();
            } else {
                availableBackends[currentBackendIndex].QueryPurchaseStatus();
            }
        }

        private void moveToNext() {
            currentBackendIndex++;
            // With one backend, a single negative answer moves the index to 1 and ends in the
            // not-owned branch.
            if (currentBackendIndex < availableBackends.Length) {
                availableBackends[currentBackendIndex].Initialize();
                availableBackends[currentBackendIndex].QuerySupport();
            } else {
                SaveDataManager.getInstance().OwnsFullVersion = false;
                loadInterface();
            }
        }

        private void loadInterface() {
            Navigator.getInstance().LoadLevel("Interface");
        }

    }

}
