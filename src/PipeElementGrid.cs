/*
 * Edit-mode grid binding GridRepGenereic to PipeElement cells stored in PipeElementArray.
 */
using SelbeRio.GameUtil;
using System.Xml.Serialization;
using UnityEngine;

[ExecuteInEditMode]
public class PipeElementGrid : GridRepGenereic<PipeElement, PipeElementArray>
{

}
