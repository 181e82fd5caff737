/*
 * Holds the chosen difficulty in one static field shared by all code, starting at 1.
 */
namespace SelbeRio.GameUtil
{
    public class DificultyLevel
    {
		public static int SelectedDifficulty = 1;
	}
}
