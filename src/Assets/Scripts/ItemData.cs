/*
 * Describes one item and computes its effective stats. Most getters start from a raw field, add a
 * per-level bonus for a named modifier found by getModifyLevel, and some scale the value by an
 * ability of a passed CharData. init creates the modify list that the price, sell and
 * random-modifier methods iterate; only getModifyLevel checks that list for null. setRandomModify
 * fills or rerolls entries in that list, and getModifyAll shows them with the built-in default
 * modifier appended.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Diagnostics;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using LitJson;

public class ItemData {
	public string bagid;
	public string itemid;
	public int sortno;
	/// <summary>
	/// Indexed by gameManager.systemData.language, as is info.
	/// </summary>
	public string[] name;
	public string[] info;
	public string presentinfo;
	public string dropobj;
	public string icon;
	public int category;
	public string[] equipobj;
	public int shoplv;
	public int chest;
	public int drop;
	public string specialdrop;
	public int weight;
	public int price;
	public int sell;
	public int jugde;
	public int trouble;
	public int quality;
	/// <summary>
	/// Entries 0, 1 and 2 are the percent rates that scale strength, intelligence and dexterity
	/// into attack; armor pieces also add entry 0 to a weapon's attack.
	/// </summary>
	public int[] capa1;
	public int at;
	public int ach;
	public int ch;
	public int miss;
	public int drainhp;
	public int drainsp;
	public int gu;
	public int mt;
	public int av;
	public int en;
	public int cn;
	public int[] attribute;
	public int[] status;
	/// <summary>
	/// Built-in modifier id; an empty string means the item has none.
	/// </summary>
	public string defmodify;
	public int defmodifylv;
	public string atskill;
	public string ateffect;
	public string atse;
	public string bullet;
	public int ct;
	public int distance;
	public int sting;
	public int atnum;
	public int addrate;
	public string useskill;
	public int usenum;
	public int useequip;
	public string specialskill;
	public int modifymax;
	public List<Modifing> modify;
	/// <summary>
	/// Count of consecutive failed rerolls; each one raises the next success chance by 10 points.
	/// </summary>
	public int modifyfailed;
	public string[] compose;
	public string composeditem;
	public int light;
	public int air;

	public ItemData () {
	}
	/// <summary>
	/// Replaces modify with an empty list, so any earlier modifiers are discarded.
	/// </summary>
	public void init( int jugde=1,int trouble=1 ) {
		this.jugde = jugde;
		this.trouble = trouble;
		modify = new List<Modifing>();
	}
	public string getItemID() {
		return( itemid );
	}
	public string getBagID() {
		return( bagid );
	}
	public void setBagID( string id ) {
		bagid = id;
	}
	public int getSortNo() {
		return( sortno );
	}
	/// <summary>
	/// The amount prefix is added first and the quality text goes in front of it. For example, GOLD
	/// with price 50 and quality 2 gives the quality2 text, then "50", then the name.
	/// </summary>
	public string getName() {
		string _name = name[gameManager.systemData.language];
		if( itemid == "GOLD" || itemid == "GEM" ) {
			_name = price + _name;
		}
		if( quality>0 ) {
			_name = dataManager.findLocalText("quality"+quality) + _name;
		}
		return( _name );
	}
	public Color getNameColor() {
		// Only categories up to TEX get a color, looked up by quality, so quality must be a valid
		// index into color_quality.
		if( category <= (int)ITEMCATEGRY.TEX ) {
			return( gameManager.color_quality[quality] );
		}
		return( Color.black );
	}
	public string getInfo() {
		return( info[gameManager.systemData.language] );
	}
	public Sprite getIcon() {
		Sprite _sp = Resources.Load<Sprite>("Image/IconItem/" + icon);
		if( _sp == null ) {
			_sp = Resources.Load<Sprite>("Image/backclear");
		}
		return( _sp );
	}
	public int getCatgory1() {
		return( category );
	}
	public int getShopLv() {
		return( shoplv );
	}
	public int getChestLv() {
		return( chest );
	}
	public int getDropLv() {
		return( drop );
	}
	public int getWeight() {
		// Each WEIGHTDOWN level removes 5 percent, truncated. For example, weight 100 at level 3
		// gives 85.
		float _rate = 1.0f - (getModifyLevel("WEIGHTDOWN") * 0.05f);
		return( (int)(weight*_rate) );
	}
	/// <summary>
	/// With modifier gems totalling 30, price 100 and quality 2: (30+100)*2 = 260, plus 100 gives
	/// 360. Quality 0 leaves just the price.
	/// </summary>
	public int getPrice() {
		int _value = 0;
		for (int k = 0; k < modify.Count; k++) {
			_value += modify[k].getNeedgem( true );
		}
		_value = (_value + price) * quality;

		return( _value+price );
	}
	/// <summary>
	/// Using the same example, 260/20 = 13 by integer division; adding sell 5 gives 18, and an
	/// identification ability of 1.5 truncates to 27.
	/// </summary>
	public int getSell( CharData chardata ) {
		int _value = 0;
		for (int k = 0; k < modify.Count; k++) {
			_value += modify[k].getNeedgem( true );
		}
		_value = (_value + price) * quality;
		if( _value > 0 ) {
			_value = _value / 20;
		}
		_value += sell;
		_value = (int)(_value * chardata.getAbilityItemidentification() );
		return( _value );
	}
	/// <summary>
	/// Each STRENGTH level adds 10 to the rate before any blacksmith scaling. The intelligence and
	/// dexterity versions below work the same way with their own modifiers.
	/// </summary>
	public int getStrAtk( CharData blacksmithdata=null ) {
		int _value = capa1[0];
		_value += getModifyLevel("STRENGTH") * 10;
		if( blacksmithdata != null ) {
			_value = (int)(blacksmithdata.getAbilityWeaponUp() * _value);
		}
		return ( _value );
	}
	public int getIntAtk( CharData blacksmithdata=null ) {
		int _value = capa1[1];
		_value += getModifyLevel("INTELIGENTH") * 10;
		if( blacksmithdata != null ) {
			_value = (int)(blacksmithdata.getAbilityWeaponUp() * _value);
		}
		return ( _value );
	}
	public int getDexAtk( CharData blacksmithdata=null ) {
		int _value = capa1[2];
		_value += getModifyLevel("DEXTERITY") * 10;
		if( blacksmithdata != null ) {
			_value = (int)(blacksmithdata.getAbilityWeaponUp() * _value);
		}
		return ( _value );
	}
	public int getCT() {
		int _value = ct;
		// Each RANGE level adds 20 percent. For example, ct 10 at level 2 gives 14.
		_value = (int)(_value * (1f+getModifyLevel("RANGE")*0.2f) );
		return( _value );
	}
	public int getAtk() {
		return( at );
	}
	public int getAch() {
		return( ach + getModifyLevel("CRITICALUP")*10 );
	}
	public int getCh() {
		return( ch +  getModifyLevel("CRITICAL")*5 );
	}
	public int getMiss() {
		return( miss );
	}
	public int getGu( CharData chardata ) {
		// The armor ability scales only the base value; the modifier levels are added afterwards,
		// unscaled. The other armor stats follow the same pattern.
		int _value = (int)(chardata.getAbilityArmorUp() * gu);
		_value += getModifyLevel("DEFENSE");
		return( _value );
	}
	public int getMt( CharData chardata ) {
		int _value = (int)(chardata.getAbilityArmorUp() * mt);
		_value += getModifyLevel("HARDENING")*2;
		return( _value );
	}
	public int getAv( CharData chardata ) {
		int _value = (int)(chardata.getAbilityArmorUp() * av);
		_value += getModifyLevel("SWIFT")*2;
		return( _value );
	}
	public int getEn( CharData chardata ) {
		int _value = (int)(chardata.getAbilityArmorUp() * en);
		_value += getModifyLevel("LIFEUP")*2;
		return( _value );
	}
	public int getCn( CharData chardata ) {
		int _value = (int)(chardata.getAbilityArmorUp() * cn);
		_value += getModifyLevel("ENERGYUP")*2;
		return( _value );
	}
	/// <summary>
	/// Only attributes 1 to 3 get modifier bonuses, with attack modifiers for mode "AT" and
	/// resistance modifiers for "DF". Any other mode or index returns the raw value.
	/// </summary>
	public int getAttribute( CharData chardata,int attributeno,string mode ) {
		int _value = attribute[attributeno];
		if( attributeno==1 ) {
			if( mode == "AT" ) {
				_value += getModifyLevel("FIRE")*10;
			}else if( mode == "DF" ) {
				_value += getModifyLevel("ANTIFIRE")*10;
			}
		}
		if( attributeno==2 ) {
			if( mode == "AT" ) {
				_value += getModifyLevel("ICE")*10;
			}else if( mode == "DF" ) {
				_value += getModifyLevel("ANTIICE")*10;
			}
		}
		if( attributeno==3 ) {
			if( mode == "AT" ) {
				_value += getModifyLevel("ENERGY")*10;
			}else if( mode == "DF" ) {
				_value += getModifyLevel("ANTIENERGY")*10;
			}
		}
		return( _value );
	}
	public int getStr() {
		return( status[0] );
	}
	public int getInt() {
		return( status[1] );
	}
	public int getDex() {
		return( status[2] );
	}
	public int getHp() {
		return( status[3] );
	}
	public int getSp() {
		return( status[4] );
	}
	public int getAtkEquip( CharData chardata ) {
		int _value= 0;
		if( category == (int)ITEMCATEGRY.WEAPON1 ) {
			_value += chardata.getFixAtk1();
		}
		if( category == (int)ITEMCATEGRY.WEAPON2 ) {
			_value += chardata.getFixAtk2();
		}
		_value += getAtk();
		// Each stat adds ceil(stat * rate / 100). For example, strength 50 at rate 30 adds 15.
		int _strvalue = Mathf.CeilToInt( chardata.getStr( category,this ) * getStrAtk( chardata ) * 0.01f );
		int _intvalue = Mathf.CeilToInt( chardata.getInt( category,this ) * getIntAtk( chardata ) * 0.01f );
		int _dexvalue = Mathf.CeilToInt( chardata.getDex( category,this ) * getDexAtk( chardata ) * 0.01f );
		_value += (_strvalue+_intvalue+_dexvalue);
		// DAMAGEUP adds 10 percent per level; the armor bonuses below are added after this
		// scaling, so they are not scaled.
		_value = (int)(_value * (1f+(getModifyLevel("DAMAGEUP")*0.1f)) );

		ItemData _it = null;
		if( (_it=chardata.getEquipItem((int)ITEMSLOT.HELMET)) != null ) {
			_value += _it.capa1[0];
		}
		if( (_it=chardata.getEquipItem((int)ITEMSLOT.ARMOR)) != null ) {
			_value += _it.capa1[0];
		}
		if( (_it=chardata.getEquipItem((int)ITEMSLOT.GLOVE)) != null ) {
			_value += _it.capa1[0];
		}
		return( _value );
	}
	public string getAtSkill() {
		return( atskill );
	}
	public int getDistance(CharData chardata) {
		int _distance = distance;
		if( chardata.getAbilitySpearfishing( getItemID() ) ) {
			_distance += 1;
		}
		if( chardata.getAbilityRongrange( getItemID() ) ) {
			_distance += 1;
		}
		_distance += getModifyLevel("RANGE");
		return( _distance );
	}
	public int getSting(CharData chardata) {
		int _sting = sting;
		if( chardata.getAbilitySpearfishing( getItemID() ) ) {
			// Spearfishing replaces the base sting with -1 before STING levels are added.
			_sting = -1;
		}
		_sting += getModifyLevel("STING");
		return( _sting );
	}
	public int getAtNum( CharData chardata ) {
		int _atnum = atnum;
		// The bonuses come from substring matches, so an item id containing several keywords
		// collects each matching bonus.
		if( getItemID().IndexOf("HAMMER") > -1 || getItemID().IndexOf("ROD") > -1 ) {
			_atnum += chardata.getAbilityBlow();
		}
		if( getItemID().IndexOf("AXE") > -1 || getItemID().IndexOf("KNIFE") > -1 ) {
			_atnum += chardata.getAbilitySlash();
		}
		if( getItemID().IndexOf("HARPOON") > -1 ) {
			_atnum += chardata.getAbilitySting();
		}
		if( getItemID().IndexOf("BOW") > -1 ) {
			_atnum += chardata.getAbilityShoot();
		}
		return(_atnum);
	}
	public string getUseSkill() {
		return( useskill );
	}
	public int getUseNum() {
		return( usenum );
	}
	public void setUseNum( int num ) {
		usenum = num;
	}
	public int getStatusMax() {
		return( modifymax );
	}

	/// <summary>
	/// Runs once per quality slot. With modifyno -1, each slot appends a new random modifier.
	/// Otherwise only the existing entry at modifyno is replaced, which must already exist.
	/// </summary>
	public void setRandomModify( int modifyminlv, int modifylevel,int modifyno=-1 ) {
		for (int i = 0; i < quality; i++) {
			if (modifyno == -1 || i == modifyno) {
				List<ModifyData> _db = dataManager.getModifyDB(getCatgory1());
				ModifyData _modifydb = null;
				int _modifylv = 0;
				bool _ok = true;
				do {
					_modifydb = _db[UnityEngine.Random.Range(0, _db.Count)];
					int _minlv = modifyminlv;
					if( _minlv < 1 ) {
						_minlv = 1;
					}
					// Unity's integer Range excludes its upper bound. For example, modifyminlv 0
					// and modifylevel 5 give a level from 1 to 3.
					_modifylv = UnityEngine.Random.Range( _minlv, (modifylevel - 1));

					_ok = true;
					for (int k = 0; k < modify.Count; k++) {
						ModifyData _data = dataManager.findModifyDB(modify[k].id );
						// Rejects a candidate that matches an existing entry's id or shares its
						// overlap group, where -1 means no group. When rerolling, this also
						// excludes the entry currently in the slot.
						if (_data.id == _modifydb.getId() || (_data.overlap != -1 && _data.overlap == _modifydb.overlap) ) {
							_ok = false;
						}
					}
				} while (!_ok);

				if( modifyno != -1 ) {
					// For example, after 2 failures the success chance is 50 percent. It drops to
					// 0 when the candidate's max equals the passed level, and a failure lowers the
					// level 10 percent of the time unless the level is 1.
					int _successrate = 30 + modifyfailed*10;
					int _failedrate = 10;

					int level = modifylevel;
					if( _modifydb.max==level ) {
						_successrate = 0;
					}
					if( level==1 ) {
						_failedrate = 0;
					}
					if (UnityEngine.Random.Range( 0, 100 ) < _successrate ) {
						level++;
						modifyfailed = 0;
					}else {
						if (UnityEngine.Random.Range( 0, 100) < _failedrate ) {
							level--;
						}
						modifyfailed++;
					}
					Modifing _modify = new Modifing();
					_modify.id = _modifydb.getId();
					_modify.level = level;
					modify[modifyno] = _modify;
				}else {
					Modifing _modify = new Modifing();
					_modify.id = _modifydb.getId();
					_modify.level = _modifylv;
					modify.Add( _modify );
				}

			}
		}
	}

	public int getModifyNum() {
		return( modify.Count );
	}
	/// <summary>
	/// Returns a new list holding the item's own entries, with isdefault reset to false on them,
	/// plus a freshly built default entry flagged true.
	/// </summary>
	public List<Modifing> getModifyAll() {
		List<Modifing> _datas = new List<Modifing>();
		for (int k = 0; k < modify.Count; k++) {
			modify[k].isdefault = false;
			_datas.Add( modify[k] );
		}
		if( defmodify != string.Empty ) {
			ModifyData _data = dataManager.findModifyDB(defmodify );
			Modifing _modify = new Modifing();
			_modify.id = _data.getId();
			_modify.level = defmodifylv;
			_modify.isdefault = true;
			_datas.Add( _modify );
		}
		return( _datas );
	}
	/// <summary>
	/// Returns the highest level among the default modifier and the matching list entries, or 0 if
	/// none match.
	/// </summary>
	public int getModifyLevel(string id) {
		int _lv = 0;
		if( defmodify != string.Empty && defmodify == id ) {
			_lv = defmodifylv;
		}
		if( modify != null ) {
			for (int k = 0; k < modify.Count; k++) {
				if( modify[k].id == id ) {
					if( _lv < modify[k].level ) {
						_lv = modify[k].level;
					}
				}
			}
		}
		return( _lv );
	}
	/// <summary>
	/// Deep-copies through a JSON round trip, so the copy's modify list and arrays are separate
	/// from the source's.
	/// </summary>
	public ItemData clone() {
		string jsonstr = JsonMapper.ToJson(this);                                             
		return JsonMapper.ToObject<ItemData>(jsonstr);
	}

}
