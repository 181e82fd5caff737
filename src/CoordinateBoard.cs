/// <summary>
/// One board of the rocket game: the digit on each port, and for each question its spoken type
/// (1-based) and its answer.
/// </summary>
[System.Serializable]
public class CoordinateBoard
{
    public string boardName;
    public int[] numbers;
    public int[] qTypes;
    public int[] answers;
}
