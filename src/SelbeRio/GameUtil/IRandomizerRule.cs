namespace SelbeRio.GameUtil
{
	/// <summary>
	/// Decides which numbers a Randomizer may not draw next.
	/// </summary>
	public interface IRandomizerRule<T>
	{
		void Reset();
		bool IsBlocked(T arg);
		void addBlock(T arg);
		bool hasNumbersLeft();
	}
}
