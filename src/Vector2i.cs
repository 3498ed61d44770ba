/// <summary>
/// A whole-numbered 2D vector, such as a move direction of -1, 0 or 1 per axis.
/// </summary>
public struct Vector2i {
	public int x;
	public int y;

	public static readonly Vector2i zero = new Vector2i(0, 0);

	public Vector2i(int x, int y) {
		this.x = x;
		this.y = y;
	}
}
