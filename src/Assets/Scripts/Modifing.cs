/*
 * Holds a modification's id, level and default flag, prices it in gems and deep-copies it through
 * a LitJson round trip.
 */
using UnityEngine;
using UnityEngine.Diagnostics;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using LitJson;

public class Modifing {
	public string id;
	public int level;
	public bool isdefault;

	public Modifing () {
	}
	//必要gem
	public int getNeedgem( bool togold ) {
		int _value = 0;
		// togold sums i²×500 for i from 0 to level (level 2: 0+500+2000 = 2500); otherwise only
		// level²×500 (2000).
		if( togold) {
			for (int i = 0; i < level+1; i++) {
				_value += i * i * 500;
			}
		}else {
			_value = level * level * 500;
		}
		return( _value );
	}
	public Modifing clone() {
		string jsonstr = JsonMapper.ToJson(this);                                             
		return JsonMapper.ToObject<Modifing>(jsonstr);
	}	
}
