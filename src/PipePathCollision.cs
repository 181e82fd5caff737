using UnityEngine;

/// <summary>
/// The end of a pipe that a collider touches, and the pipe that holds it.
/// </summary>
public class PipePathCollision
{
    public BoxCollider2D collider;
    public Pipe pipe;

    public PipePathCollision(BoxCollider2D collider, Pipe pipe)
    {
        this.collider = collider;
        this.pipe = pipe;
    }
}
