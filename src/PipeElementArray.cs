/*
 * Serializable PipeElement array built on MultiDimensionalArray, sized through its constructor.
 */
using SelbeRio.GameUtil;
using System.Xml.Serialization;
using UnityEngine;

[System.Serializable]
public class PipeElementArray : MultiDimensionalArray<PipeElement>
{
    public PipeElementArray(int size) : base(size) { }
}
