/*
 * Specializes the generic grid representation for GameObject cells held in
 * MultiDimensionalGameObjectArray.
 */
using UnityEngine;

namespace SelbeRio.GameUtil
{
	public class GridRep : GridRepGenereic<GameObject, MultiDimensionalGameObjectArray> {
		
	}
}
