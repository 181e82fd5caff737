namespace SelbeRio.GameUtil
{
    /// <summary>
    /// The values of DificultyLevel.SelectedDifficulty.
    /// </summary>
    public class DificultyTypes
    {
        public const int MEDIUM = 1;
        public const int HIGH = 2;
    }
}
