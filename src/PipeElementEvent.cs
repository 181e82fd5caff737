/*
 * Closes GenericMouseEvent over PipeElement, adding no members of its own.
 */
using SelbeRio.Events;
using UnityEngine;

public class PipeElementEvent : GenericMouseEvent<PipeElement>
{

}
