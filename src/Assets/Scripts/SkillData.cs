/*
 * Holds one skill's data as public fields, read through getters. name and info are arrays indexed
 * by gameManager.systemData.language. clone sends the object through LitJson and back, so the copy
 * gets new arrays, and setDistance or setPower1 on the copy leave the original untouched. getRange
 * is the only getter that changes a stored value, adding the hero's mining range for mining
 * skills.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Diagnostics;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using LitJson;

public class SkillData {
	public string id;
	public string[] name;
	public string[] info;
	public string icon;
	public string[] type;		//スキル種別 [0]:主効果 [1]:副効果
	public string ability;		//覚えるアビリティ
	public int level;			//覚えるアビリティのレベル -1:覚えない
	public string equip;		//必要な装備（アイテムIDの一部）
	public int sp;
	public int ct;
	public int firing;			//0:直線 1:直線+範囲 2:自分のまわり 3:全体
	public int distance;		//射程
	public int range;			//範囲
	public int side;			//横の広がり
	public int sting;			//貫通
	public int reflect;			//0:近接武器 1:遠隔武器 それ以外:武器を使わない
	public string target;		//noteam team noenemy enemy all
	public int num;
	public int ch;
	public int miss;
	public int drainhp;
	public int drainsp;
	public int addrate;
	public int[] attribute;		//0:物理 1:炎 2:氷 3:雷
	public string bullet;
	public string effect;		//"" melee rolling bullet fall
	public string hitimage;
	public string hitimage2;
	public string hitse;
	public string prese;
	public string startimage;
	public string startse;
	public string fullimage;
	public string fullse;
	public int[] power1;
	public int[] power2;
	public string[] power3;

	public SkillData () {
	}
	public SkillData clone() {
		string jsonstr = JsonMapper.ToJson(this);
		return JsonMapper.ToObject<SkillData>(jsonstr);
	}
	public string getID() {
		return( id );
	}
	public string getName() {
		// language must be a valid index into name, or this throws.
		return( name[gameManager.systemData.language] );
	}
	public string getInfo() {
		return( info[gameManager.systemData.language] );
	}
	public Sprite getIcon() {
		Sprite _sp = Resources.Load<Sprite>("Image/IconSkill/" + icon);
		if( _sp == null ) {
			// A missing icon file falls back to the backclear image, so callers do not get null
			// while that image exists.
			_sp = Resources.Load<Sprite>("Image/backclear");
		}
		return( _sp );
	}
	public string getSkillType( int index ) {
		return( type[index] );
	}
	public int getSp() {
		return( sp );
	}
	public int getCt() {
		return( ct );
	}
	public int getDistance( CharData chardata ) {
		return( distance );
	}
	public void setDistance( int distance ) {
		this.distance = distance;
	}
	public int getRange( CharData chardata ) {
		int _range = range;
		//採掘アビリティのスキルは範囲が広がる
		if( ability == "ABILITY-MINING" ) {
			// Only ABILITY-MINING skills grow: a range of 1 and a mining range of 2 give 3.
			_range += chardata.getAbilityMiningRange();
		}
		return( _range );
	}
	public int getPower1( int index,CharData chardata ) {
		return( power1[index] );
	}
	public void setPower1( int index,int value ) {
		// Writes into this object's own array; after clone, the source skill is unchanged.
		power1[index] = value;
	}
	public int getPower2( int index,CharData chardata ) {
		return( power2[index] );
	}
	public string getPower3( int index ) {
		return( power3[index] );
	}
}
