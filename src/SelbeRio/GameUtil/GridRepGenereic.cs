using UnityEngine;
using SelbeRio.Visual;

namespace SelbeRio.GameUtil
{
	/// <summary>
	/// A grid of cells kept as rows: grid[x][y] is row x (0 at the top), column y (0 at the left).
	/// </summary>
	public class GridRepGenereic<T, TArray> : MonoBehaviour where TArray : MultiDimensionalArray<T>
	{
		public TArray[] gridRows;

		public TArray this[int index]
		{
			get { return gridRows[index]; }
		}

		public int Length
		{
			get { return gridRows.Length; }
		}

		public int rows
		{
			get { return gridRows.Length; }
		}

		public int cols
		{
			get { return gridRows[0].Length; }
		}

		public bool isInside(Point p)
		{
			return p.x >= 0 && p.x < rows && p.y >= 0 && p.y < cols;
		}

		/// <summary>
		/// True when b is a cell of the grid beside a (above, below, left or right of it).
		/// </summary>
		public bool isNeighbor(Point a, Point b)
		{
			return isInside(b) && Mathf.Abs(a.x - b.x) + Mathf.Abs(a.y - b.y) == 1;
		}

		public Point[] getNeighbors(Point p, bool withDiagonals)
		{
			System.Collections.Generic.List<Point> result = new System.Collections.Generic.List<Point>();
			for (int dx = -1; dx <= 1; dx++)
			{
				for (int dy = -1; dy <= 1; dy++)
				{
					Point n = new Point(p.x + dx, p.y + dy);
					if ((dx != 0 || dy != 0) && (withDiagonals || dx == 0 || dy == 0) && isInside(n))
					{
						result.Add(n);
					}
				}
			}
			return result.ToArray();
		}

		public bool hasAbove(Point p) { return p.x > 0; }
		public bool hasBelow(Point p) { return p.x < rows - 1; }
		public bool hasToLeft(Point p) { return p.y > 0; }
		public bool hasToRight(Point p) { return p.y < cols - 1; }

		public Point getRandomPoint()
		{
			return new Point(Random.Range(0, rows), Random.Range(0, cols));
		}
	}
}
