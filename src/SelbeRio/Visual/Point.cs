namespace SelbeRio.Visual {
	/// <summary>
	/// A cell of a grid: x is the row, y the column. Points are equal when both values are.
	/// </summary>
	[System.Serializable]
	public class Point {

		public int x;
		public int y;

		public Point(int x, int y) {
			this.x = x;
			this.y = y;
		}

		public static Point operator +(Point a, Point b) {
			return new Point(a.x + b.x, a.y + b.y);
		}

		public static Point operator -(Point a, Point b) {
			return new Point(a.x - b.x, a.y - b.y);
		}

		public static bool operator ==(Point a, Point b) {
			if (ReferenceEquals(a, null) || ReferenceEquals(b, null)) {
				return ReferenceEquals(a, b);
			}
			return a.x == b.x && a.y == b.y;
		}

		public static bool operator !=(Point a, Point b) {
			return !(a == b);
		}

		public override bool Equals(object obj) {
			return this == obj as Point;
		}

		public override int GetHashCode() {
			return x * 397 ^ y;
		}

		public override string ToString() {
			return "(" + x + "," + y + ")";
		}
	}
}
