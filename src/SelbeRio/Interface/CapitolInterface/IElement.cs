namespace SelbeRio.Interface.CapitolInterface
{
    public enum CapElementType
    {
        LESSON,
        GAME
    }

    /// <summary>
    /// A lesson or game of a chapter, known by its type and ID.
    /// </summary>
    public interface IElement
    {
        CapElementType getElementType();
        int getElementID();
        bool isSameElementMetadata(IElement b);
    }
}
