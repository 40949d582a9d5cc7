/*
 * 向き（CharData.directの値）
 * intのまま比べるので定数で持つ
 */
public static class DIRECT {
	/// <summary>
	/// Values run clockwise in 45-degree steps, so (d + 4) % 8 gives the opposite direction.
	/// </summary>
	public const int NORTH = 0;		//北(+y)
	public const int NORTHEAST = 1;
	public const int EAST = 2;		//東(+x)
	public const int SOUTHEAST = 3;
	public const int SOUTH = 4;
	public const int SOUTHWEST = 5;
	public const int WEST = 6;
	public const int NORTHWEST = 7;
}
