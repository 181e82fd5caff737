namespace SelbeRio.Interface.InterfacePlayList
{
    public enum ActionType
    {
        NONE,
        MOVIE,
        CHAPTER,
        JUMPER,
        DIALOG
    }

    public enum ActionSubType
    {
        NONE,
        PART,
        GAME_DIFICULTY,
        NON_VISUAL,
        NONE_BLOCKING_OUTRO
    }

    /// <summary>
    /// Turns an action into the chapter element it stands for.
    /// </summary>
    public interface IInterfaceActionNameParser
    {
        SelbeRio.Interface.CapitolInterface.IElement parse(InterfaceAction action);
    }
}
