using SelbeRio.Visual;

namespace SelbeRio.Events {
	/// <summary>
	/// Mouse events with the object's SimpleSpriteSequence as target.
	/// </summary>
	public class SequenceMouseEvent : GenericMouseEvent<SimpleSpriteSequence> {
	}
}
