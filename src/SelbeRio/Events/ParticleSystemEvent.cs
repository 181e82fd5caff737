using UnityEngine;

namespace SelbeRio.Events {
	/// <summary>
	/// A particle effect object; attachedParticleSystem is the ParticleSystem beside it.
	/// </summary>
	public class ParticleSystemEvent : MonoBehaviour {

		public ParticleSystem attachedParticleSystem {
			get { return GetComponent<ParticleSystem>(); }
		}
	}
}
