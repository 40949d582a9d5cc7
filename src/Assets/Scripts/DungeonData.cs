/*
 * Holds one dungeon's settings as public fields, with getters that pick localized strings by the
 * current language index and scale levels by the play data's clear count. The localized arrays
 * need an entry at the current language index, or the getters throw.
 */
using UnityEngine;
using UnityEngine.Diagnostics;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using LitJson;

public class DungeonData {
	public string id;
	public string id2;
	public int no;
	public string[] name;
	public string[] floor;
	public string[] info;
	public int showlv;
	public int mapposx;
	public int mapposy;
	public int lv;
	public int turn;
	public int pet;
	public int goal;
	public string shortcutdungeon;
	public string newdungeonevent;
	public int newdungeonflag;
	public string clearevent;
	public int flag;
	public string icon;
	public string bgm;         
	public int enemynum;
	public int neutralnum;
	public int encount;
	public int spawnturn;
	public int maprandom;
	public string map;
	public string[] nextto;
	public string next;
	public int posx;
	public int posy;
	public string[] mapobjwall;
	public string[] mapobjground;
	public string[] mapobjwater;
	public string[] enemy;
	public string rareenemy;
	public string[] neutral;
	public string rareneutral;
	public string boss;
	public string bossrevival;
	public int bossx;
	public int bossy;
	public int peddler;
	public int chestmin;
	public int chestmax;
	public int locklv;
	public int traplv;
	public int modifylv;
	public int chestlv;
	public int qualitylv;
	public int drop;
	public int damage;
	public string nodamegeitem;
	public string nodamageobj;
	public int darkness;
	public int fog;
	public int air;
	public int airpocket;
	public int echo;
	public string need;
	public string comment;

	public DungeonData () {
	}
	public string getName() {
		return( name[gameManager.systemData.language] );
	}
	public string getFloor() {
		string _ret = floor[gameManager.systemData.language];
		// A non-empty floor label gets a leading space; an empty one is returned as is.
		if( _ret != string.Empty) {
			_ret = " "+_ret;
		}
		return(_ret);
	}
	public string getInfo() {
		return( info[gameManager.systemData.language] );
	}
	public Sprite getIcon() {
		Sprite _sp = Resources.Load<Sprite>("Image/IconPlace/" + icon);
		// When no sprite exists under Image/IconPlace for this icon, the Image/backclear sprite is
		// loaded instead.
		if( _sp == null ) {
			_sp = Resources.Load<Sprite>("Image/backclear");
		}
		return( _sp );
	}

	public int getEnemyLevel() {
		int _level = lv;
		// Each clear adds 10% to the base level, rounded up: lv 12 with 3 clears gives ceil(12 ×
		// 1.3) = ceil(15.6) = 16.
		if( gameManager.playData.clearnum>0 ) {
			_level = Mathf.CeilToInt(lv * (1f+(gameManager.playData.clearnum*0.1f)) );
		}
		return( _level );
	}


	public int getModifyLevel() {
		// Unlike the enemy level, this grows by exactly one per clear: modifylv 2 with 3 clears
		// gives 5.
		return( modifylv + gameManager.playData.clearnum );
	}

}
