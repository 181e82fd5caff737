/*
 * Runs in edit mode as well as play mode, keeping only the child Pipe chosen by elementType active
 * and hiding the others; activePipe returns that pipe.
 */
using SelbeRio.GameUtil;
using UnityEngine;

[ExecuteInEditMode]
public class PipeElement : MonoBehaviour
{
    #region enums
    public enum PipeElementType
    {
        STRAIT,
        CURVE,
        EDITOR,
    };
    #endregion
    public Pipe[] pipes;

    public PipeElementType elementType = PipeElementType.CURVE;

    /// <summary>
    /// Starts as EDITOR so it differs from the default CURVE, and the first Update applies the
    /// visibility.
    /// </summary>
    private PipeElementType oldPipeType = PipeElementType.EDITOR;

    public Pipe activePipe
    {
        // The enum value indexes pipes, so pipes must be ordered STRAIT (0) then CURVE (1).
        get { return pipes[(int)this.elementType]; }
    }

    #region unity functions
    // Update is called once per frame
    void Update()
    {
        if (elementType != oldPipeType)
        {
            oldPipeType = elementType;
            foreach (Pipe p in pipes)
            {
                p.gameObject.SetActive(false);
            }
            pipes[(int)elementType].gameObject.SetActive(true);
        }
    }
    #endregion
}
