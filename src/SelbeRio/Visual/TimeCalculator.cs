using UnityEngine;

namespace SelbeRio.Visual {
	/// <summary>
	/// Time to cover a distance at a fixed rate of distance units per a number of seconds.
	/// </summary>
	[System.Serializable]
	public class TimeCalculator {

		public float distance;
		public float seconds;

		public TimeCalculator(float distance, float seconds) {
			this.distance = distance;
			this.seconds = seconds;
		}

		public float calcTime(Vector3 from, Vector3 to) {
			return Vector3.Distance(from, to) / distance * seconds;
		}
	}
}
