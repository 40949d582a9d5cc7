/*
 * アイテムのカテゴリ（ItemData.category）
 */
public enum ITEMCATEGRY {
	WEAPON1 = 0,	//近接武器
	WEAPON2 = 1,	//遠隔武器
	TEX = 4,		//装飾品（これ以下が装備品）
}
