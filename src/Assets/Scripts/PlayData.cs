/*
 * Holds one game's state, from characters and items to place, map events and progress flags, with
 * the methods that change it. Bag and bank items are linked by bag ID strings: getNewBagID picks a
 * number used in neither list, checkBagID fills missing IDs before listings, and deleteItemData
 * clears hero equipment slots that name an ID no longer in the bag. checkEvent reads eventFlag and
 * the bag's item IDs, and progressEvent caps flags using EventData read through dataManager.
 * deleteItemData and getIsEquiping need at least one character in activechardata.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using LitJson;

/*
 * プレイデータ（セーブ対象）
 * publicのフィールドはすべてJsonMapperで保存・読込される
 */
public class PlayData {
	//キャラクター
	public List<CharData> activechardata = new List<CharData>();	//マップにいるキャラ 0:主人公
	public List<CharData> teamchardata = new List<CharData>();		//仲間（ロボット・ペット）
	public int charno;					//最後に振ったキャラNo
	public string commandcharID = string.Empty;
	public int markingno = -1;			//ペットの攻撃対象のキャラNo
	public int hormingno = -1;			//ロボットの攻撃対象のキャラNo

	//持ち物
	public List<ItemData> bagitemdata = new List<ItemData>();		//持ち物
	public int bagno;					//最後に振ったバッグID
	public List<ItemData> deposititemdata = new List<ItemData>();	//銀行に預けたアイテム
	public List<ItemData> shopitemdata = new List<ItemData>();		//店の品物
	public List<ItemData> peddleritemdata = new List<ItemData>();	//商人の品物
	public EventData peddlerevent;		//商人の配置
	public int maxexchange;
	public int gold;
	public int gem;
	public int depositgold;				//銀行に預けたお金
	/// <summary>
	/// A new PlayData starts full at gameManager.maxfood (1040); setFood and setHungry keep it
	/// within 0 to that value.
	/// </summary>
	public int food = gameManager.maxfood;	//満腹度
	public int lamp;					//ランタンの残りターン
	public int air = 1000;				//空気の残り

	//場所
	public string dungeonID = string.Empty;
	public string dungeonID2 = string.Empty;	//ダンジョン名を表示したエリア
	public string mapID = string.Empty;
	public List<string> dungeon = new List<string>();		//旅の扉で行けるダンジョン
	public List<string> dungeon2 = new List<string>();		//旅の扉2で行けるダンジョン
	public Dictionary<string, string> automap = new Dictionary<string, string>();	//訪れたダンジョン
	public int fromdirect = -1;			//入ってきた方向
	public int maxdungeonlevel;
	public int spawnturn;
	public int weather;
	public int stoptime;
	public bool camerazoom;

	//マップ上のイベント
	public List<EventData> nextevent = new List<EventData>();		//下り階段
	public List<EventData> chestevent = new List<EventData>();		//宝箱
	public List<ChestData> chestdata = new List<ChestData>();
	public ChestData bosschest = new ChestData();
	public int bosschestno;
	public ItemData[][] matrixItemObj;	//床に落ちているアイテム [x][y]

	//進行
	public Dictionary<string, EventFlagData> eventFlag = new Dictionary<string, EventFlagData>();
	public int clearnum;
	public int maxlevel;
	public int abilitylevel = 1;		//ギルドに並ぶアビリティの段階
	public bool isstatustutorial;
	public DateTime lastgameover;
	public DateTime datedata;
	public string updataversion = string.Empty;

	public PlayData () {
		// Builds a 31 by 31 grid (map_size) of empty slots indexed [x][y], so every row exists
		// before any item is placed.
		matrixItemObj = new ItemData[gameManager.map_size][];
		for (int i = 0; i < gameManager.map_size; i++) {
			matrixItemObj[i] = new ItemData[gameManager.map_size];
		}
	}

	//=====================================================================
	// キャラクター
	//=====================================================================
	//新しいキャラNo
	public int getCharNo() {
		// Increments before returning, so a PlayData with charno 0 hands out 1, then 2, each call
		// one more than the last.
		charno++;
		return( charno );
	}
	//主人公
	public CharData getHeroData() {
		// Looks for the ID Hero first and falls back to the first character, so the result is null
		// only when activechardata is empty.
		for (int i = 0; i < activechardata.Count; i++) {
			if( activechardata[i].getID() == "Hero" ) {
				return( activechardata[i] );
			}
		}
		if( activechardata.Count > 0 ) {
			return( activechardata[0] );
		}
		return( null );
	}
	//チームNoが同じキャラ（-1:敵）
	public List<CharData> getActiveCharData( int team ) {
		List<CharData> _list = new List<CharData>();
		for (int i = 0; i < activechardata.Count; i++) {
			if( activechardata[i].getTeamNo() == team ) {
				_list.Add( activechardata[i] );
			}
		}
		return( _list );
	}
	//キャラNoのキャラ（いなければnull）
	public CharData getTargetChar( int no ) {
		for (int i = 0; i < activechardata.Count; i++) {
			if( activechardata[i].getNo() == no ) {
				return( activechardata[i] );
			}
		}
		return( null );
	}

	//=====================================================================
	// 持ち物
	//=====================================================================
	//持ち物の上限
	public int getBagItemMaxNum() {
		return( 30 );
	}
	//持ち物に加える（複製して入れる） flag:新しいバッグIDを振る
	public string addBagItemData( ItemData item,bool flag ) {
		// The bag gets item.clone(), not the caller's object; a new ID is given when flag is true
		// or the clone has none, and the returned ID is the one on the bag entry.
		ItemData _item = item.clone();
		if( flag || _item.getBagID() == string.Empty ) {
			_item.setBagID( getNewBagID() );
		}
		bagitemdata.Add( _item );
		return( _item.getBagID() );
	}
	//持ち物に加える（そのまま末尾に入れる、バッグIDは変えない）
	public void addBagItemData2( ItemData item ) {
		// Unlike addBagItemData, the caller's object itself goes into the bag, and any ID given
		// here is written onto that object.
		if( item.getBagID() == string.Empty ) {
			item.setBagID( getNewBagID() );
		}
		bagitemdata.Add( item );
	}
	//持ち物から消す
	public void deleteItemData( ItemData item ) {
		if( item == null ) {
			return;
		}
		string _bagid = item.getBagID();
		// Removes by the object first; if that fails, the first entry with the same non-empty bag
		// ID is dropped instead, so another object carrying the ID still removes it.
		if( !bagitemdata.Remove( item ) ) {
			for (int i = 0; i < bagitemdata.Count; i++) {
				if( _bagid != string.Empty && bagitemdata[i].getBagID() == _bagid ) {
					bagitemdata.RemoveAt( i );
					break;
				}
			}
		}
		//持ち物から無くなったものは装備から外す
		if( _bagid != string.Empty && findBagItemData( _bagid ) == null ) {
			CharData _hero = getHeroData();
			for (int i = 0; i < _hero.equipment.Length; i++) {
				if( _hero.equipment[i] == _bagid ) {
					_hero.equipment[i] = string.Empty;
				}
			}
		}
	}
	//バッグIDのアイテム（なければnull）
	public ItemData findBagItemData( string bagid ) {
		for (int i = 0; i < bagitemdata.Count; i++) {
			if( bagitemdata[i].getBagID() == bagid ) {
				return( bagitemdata[i] );
			}
		}
		return( null );
	}
	//主人公が装備しているか
	public bool getIsEquiping( string bagid ) {
		// Empty equipment slots hold string.Empty, so an empty bagid would match them; it is
		// answered false first.
		if( bagid == string.Empty ) {
			return( false );
		}
		CharData _hero = getHeroData();
		for (int i = 0; i < _hero.equipment.Length; i++) {
			if( _hero.equipment[i] == bagid ) {
				return( true );
			}
		}
		return( false );
	}
	//持ち物の一覧（なければnull）
	// -99:すべて -1:装備できるもの 0～4:その装備欄のもの（装備欄=カテゴリ）
	public List<ItemData> getItemData( int equipno ) {
		// Every item gets an ID before listing. -1 keeps categories up to TEX (4), and any other
		// number keeps only that exact category, so 1 lists just WEAPON2 items; a category no item
		// has gives null, not an empty list.
		checkBagID( bagitemdata );
		List<ItemData> _list = new List<ItemData>();
		for (int i = 0; i < bagitemdata.Count; i++) {
			ItemData _item = bagitemdata[i];
			if( equipno == -99 ) {
				_list.Add( _item );
			}else if( equipno == -1 ) {
				if( _item.getCatgory1() <= (int)ITEMCATEGRY.TEX ) {
					_list.Add( _item );
				}
			}else if( _item.getCatgory1() == equipno ) {
				_list.Add( _item );
			}
		}
		if( _list.Count == 0 ) {
			return( null );
		}
		return( _list );
	}
	//銀行に預けたアイテムの一覧（なければnull）
	public List<ItemData> getDepositItemData() {
		checkBagID( deposititemdata );
		if( deposititemdata.Count == 0 ) {
			return( null );
		}
		// A new list holding the same items, so callers can sort or remove from it without
		// changing deposititemdata.
		return( new List<ItemData>( deposititemdata ) );
	}
	//鍛冶屋で改造できるアイテムの一覧（改造の付いた装備品、なければnull）
	public List<ItemData> getModifyItemData() {
		List<ItemData> _list = new List<ItemData>();
		for (int i = 0; i < bagitemdata.Count; i++) {
			ItemData _item = bagitemdata[i];
			if( _item.getCatgory1() <= (int)ITEMCATEGRY.TEX && _item.modify != null && _item.modify.Count > 0 ) {
				_list.Add( _item );
			}
		}
		if( _list.Count == 0 ) {
			return( null );
		}
		return( _list );
	}
	//町に戻ったら商人の品物を片付ける
	public void deleteDispensingItem() {
		peddleritemdata = new List<ItemData>();
		peddlerevent = null;
	}
	//新しいバッグID（持ち物・銀行で重ならない数字）
	private string getNewBagID() {
		// Tries bagno+1, bagno+2 and onward until the string is in neither list; with bagno 3 and
		// an item 4 in the bag, 4 is skipped, 5 is returned and bagno is left at 5.
		bool _isuse = true;
		while( _isuse ) {
			bagno++;
			_isuse = false;
			string _id = "" + bagno;
			for (int i = 0; i < bagitemdata.Count; i++) {
				if( bagitemdata[i].getBagID() == _id ) {
					_isuse = true;
				}
			}
			for (int i = 0; i < deposititemdata.Count; i++) {
				if( deposititemdata[i].getBagID() == _id ) {
					_isuse = true;
				}
			}
		}
		return( "" + bagno );
	}
	//バッグIDのないアイテムに振る（並べ替えで数字として読むため）
	private void checkBagID( List<ItemData> itemlist ) {
		for (int i = 0; i < itemlist.Count; i++) {
			if( itemlist[i].getBagID() == string.Empty ) {
				itemlist[i].setBagID( getNewBagID() );
			}
		}
	}

	//=====================================================================
	// 満腹度
	//=====================================================================
	public int getFood() {
		return( food );
	}
	//食べた分を足す（0～上限）
	public void setFood( int food ) {
		// Adds to the current value, and a negative amount lowers it: food 1000 plus 100 clamps to
		// 1040, and food 50 minus 80 clamps to 0.
		this.food = Mathf.Clamp( this.food + food, 0, gameManager.maxfood );
	}
	//1ターン分お腹が減る 空腹ならtrue（ダメージを受ける）
	public bool setHungry() {
		// Food 1 becomes 0 and true is returned that same turn; at 0 it stays 0 and keeps
		// returning true.
		if( food > 0 ) {
			food--;
		}
		return( food <= 0 );
	}

	//=====================================================================
	// イベントフラグ
	//=====================================================================
	//イベントが今出ているか
	// 自分のフラグがflagと同じ（flagが-1ならフラグに関係なく）、linkflagのイベントがすべて済み、
	// onitemを持っていて、offitemを持っていない
	public bool checkEvent( EventData eventdata ) {
		// A flag never set reads 0, so an event with flag 0 shows until its flag is raised; flag
		// -1 skips this test.
		if( eventdata.flag != -1 && getEventFlag( null, eventdata.eventid ) != eventdata.flag ) {
			return( false );
		}
		// linkflag must not be null; empty entries are skipped, and each other linked event needs
		// a flag of at least 1. The item tests below look only in the bag, not the bank.
		for (int i = 0; i < eventdata.linkflag.Length; i++) {
			if( eventdata.linkflag[i] != string.Empty && getEventFlag( null, eventdata.linkflag[i] ) < 1 ) {
				return( false );
			}
		}
		if( eventdata.onitem != string.Empty && !hasItem( eventdata.onitem ) ) {
			return( false );
		}
		if( eventdata.offitem != string.Empty && hasItem( eventdata.offitem ) ) {
			return( false );
		}
		return( true );
	}
	//イベントを進める
	// フラグを1つ上げる、ただしイベントデータのprogressまで（0:何度でも起きるイベント）
	// イベントデータにないID（フラグだけのもの）は1つ上げる
	public void progressEvent( string eventid ) {
		int _flag = getEventFlag( null, eventid );
		// Parses the whole EventData resource on every call and keeps the highest progress among
		// the entries that share this ID.
		List<EventData> _alldata = JsonMapper.ToObject<List<EventData>>( dataManager.getTextResources("EventData") );
		bool _isdata = false;
		int _progress = 0;
		for (int i = 0; i < _alldata.Count; i++) {
			if( _alldata[i].eventid == eventid ) {
				_isdata = true;
				if( _progress < _alldata[i].progress ) {
					_progress = _alldata[i].progress;
				}
			}
		}
		// An ID absent from the data always rises by 1. Otherwise the flag stops at progress:
		// progress 3 takes flag 2 to 3 and then leaves it, and progress 0 never raises a flag of 0
		// or more.
		if( !_isdata || _flag < _progress ) {
			setFixEventFlag( eventid, _flag + 1 );
		}
	}
	//イベントフラグ（ないときは0） dungeonidは使わない
	public int getEventFlag( string dungeonid,string eventid ) {
		EventFlagData _data = null;
		// eventid must not be null, because Dictionary.TryGetValue throws on a null key.
		if( eventFlag.TryGetValue( eventid, out _data ) ) {
			return( _data.flag );
		}
		return( 0 );
	}
	//イベントフラグをflagまで上げる（下げない）
	public void setUpEventFlag( string eventid,int flag ) {
		if( getEventFlag( null, eventid ) < flag ) {
			setFixEventFlag( eventid, flag );
		}
	}
	//イベントフラグをflagにする
	public void setFixEventFlag( string eventid,int flag ) {
		EventFlagData _data = null;
		if( eventFlag.TryGetValue( eventid, out _data ) ) {
			_data.flag = flag;
		}else {
			_data = new EventFlagData();
			_data.flag = flag;
			eventFlag[eventid] = _data;
		}
	}
	//アイテムIDのものを持っているか
	private bool hasItem( string itemid ) {
		for (int i = 0; i < bagitemdata.Count; i++) {
			if( bagitemdata[i].getItemID() == itemid ) {
				return( true );
			}
		}
		return( false );
	}

	//=====================================================================
	// マップ
	//=====================================================================
	//訪れたことがあるか
	public bool getMapping( string dungeonid ) {
		return( automap.ContainsKey( dungeonid ) );
	}
	//訪れたことを記録
	public void setMapping( string dungeonid ) {
		automap[dungeonid] = dungeonid;
	}
	public string getDungeonID2() {
		return( dungeonID2 );
	}
	public void setDungeonID2( string id2 ) {
		dungeonID2 = id2;
	}
}
