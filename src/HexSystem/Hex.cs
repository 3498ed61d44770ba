using UnityEngine;

namespace HexSystem {

	/// <summary>
	/// A cell of a grid of pointy-top hexes of size 1 (centre to corner), in axial coordinates:
	/// q runs to the RIGHT, r up to the TOP_RIGHT. Hex (0, 0) is centred on the origin.
	/// </summary>
	public struct Hex {
		public int q;
		public int r;

		public Hex(int q, int r) {
			this.q = q;
			this.r = r;
		}

		/// <summary>
		/// The hex holding the point, rounding the fractional cube coordinates to the nearest
		/// cell.
		/// </summary>
		public static Hex ConvertToHex(Vector2 point) {
			float q = Mathf.Sqrt(3f) / 3f * point.x - point.y / 3f;
			float r = 2f / 3f * point.y;
			float s = -q - r;

			int rq = Mathf.RoundToInt(q);
			int rr = Mathf.RoundToInt(r);
			int rs = Mathf.RoundToInt(s);
			float dq = Mathf.Abs(rq - q);
			float dr = Mathf.Abs(rr - r);
			float ds = Mathf.Abs(rs - s);

			if(dq > dr && dq > ds) {
				rq = -rr - rs;
			} else if(dr > ds) {
				rr = -rq - rs;
			}
			return new Hex(rq, rr);
		}
	}
}
