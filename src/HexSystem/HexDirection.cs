namespace HexSystem {

	/// <summary> equal to 60º * X. very convenient </summary>
	public enum HexDirection : int {
		/// <summary>
		/// Values run clockwise from 0 to 5; LEFT = 4 gives 4 × 60 = 240º.
		/// </summary>
		TOP_RIGHT = 0,
        RIGHT = 1,
        BOTTOM_RIGHT = 2,
        BOTTOM_LEFT = 3,
        LEFT = 4,
        TOP_LEFT = 5
	}
}
