using UnityEngine;

namespace SelbeRio.Events {
	/// <summary>
	/// Raises ParticleSystemDone once its particle system has finished, then removes its object.
	/// </summary>
	public class ParticleSystemCleaner : ParticleSystemEvent {

		public delegate void ParticleSystemDelegate(ParticleSystemEvent target);

		public event ParticleSystemDelegate ParticleSystemDone;

		private void Update() {
			if (!attachedParticleSystem.IsAlive()) {
				if (ParticleSystemDone != null) {
					ParticleSystemDone(this);
				}
				Destroy(gameObject);
				enabled = false;
			}
		}
	}
}
