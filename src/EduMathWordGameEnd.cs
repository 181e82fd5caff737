/// <summary>
/// The states that MainGameScript.die takes.
/// </summary>
public class EduMathWordGameEnd
{
    public const int PLAYER_LOSE = 0;
    public const int PLAYER_WIN = 1;
}
