using System.Collections.Generic;

namespace SelbeRio.GameUtil.RandomizerRules
{
	/// <summary>
	/// No number is drawn twice until every number from min to max has been drawn; Reset makes
	/// them all free again.
	/// </summary>
	public class DefaultRandomRule : IRandomizerRule<int>
	{
		private int min;
		private int max;
		private List<int> blocked = new List<int>();

		public DefaultRandomRule(int min, int max)
		{
			this.min = min;
			this.max = max;
		}

		public void Reset()
		{
			blocked.Clear();
		}

		public bool IsBlocked(int arg)
		{
			return blocked.Contains(arg);
		}

		public void addBlock(int arg)
		{
			blocked.Add(arg);
		}

		public bool hasNumbersLeft()
		{
			return blocked.Count < max - min + 1;
		}
	}
}
