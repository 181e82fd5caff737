namespace SelbeRio.GameUtil
{
	/// <summary>
	/// An inclusive range of whole numbers.
	/// </summary>
	[System.Serializable]
	public class NumberRange
	{
		public int min;
		public int max;

		public NumberRange(int min, int max)
		{
			this.min = min;
			this.max = max;
		}
	}
}
