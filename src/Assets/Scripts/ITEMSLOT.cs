/*
 * 装備欄（CharData.equipmentの番号）
 */
public enum ITEMSLOT {
	/// <summary>
	/// Slots 0 and 1 have no name in this enum.
	/// </summary>
	HELMET = 2,
	ARMOR = 3,
	GLOVE = 4,
}
