using UnityEngine;

namespace SelbeRio.Events {
	/// <summary>
	/// Mouse events with the GameObject itself as target.
	/// </summary>
	public class MouseEventSystem : GenericMouseEvent<GameObject> {
	}
}
