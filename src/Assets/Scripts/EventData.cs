/*
 * Holds one map event's settings as public fields and keeps a runtime GameObject for it.
 * setInstObj stores that object and getInstObj returns it, while clone copies the field data into
 * a separate object.
 */
using UnityEngine;
using UnityEngine.Diagnostics;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using LitJson;

public class EventData {
	public string eventid;
	public string dungeonid;
	public int x;
	public int y;
	public string category;
	public int driven;
	public int direct;
	public int flag;
	public string onitem;
	public string offitem;
	public int angle;
	public string obj;
	public string obj2;
	public string cameraobj;
	public string searchname;
	public string searchname2;
	public int ride;
	public string bgm;
	public string se;
	public int chestno;
	public string needitem1;
	public string needitem2;
	public string ngitem;
	public string delitem1;
	public string delitem2;
	public string drop;
	public string specialdrop;
	public string enemy;
	public string t_dungeon;
	public int t_x;
	public int t_y;
	public string[] title;
	public string[] comment1;
	public string[] comment2;
	public string icon;
	public string[] linkflag;
	public int progress;
	/// <summary>
	/// The scene object for this event; being private, it is reached only through setInstObj and
	/// getInstObj.
	/// </summary>
	private GameObject instobj;

	public EventData () {
	}
	/// <summary>
	/// Copies by writing this object to a JSON string and mapping the string back, so the result
	/// shares no arrays with the source.
	/// </summary>
	public EventData clone() {
		string jsonstr = JsonMapper.ToJson(this);                                             
		return JsonMapper.ToObject<EventData>(jsonstr);
	}	

	public void setInstObj( GameObject setobj ) {
		instobj = setobj;
	}
	public GameObject getInstObj() {
		return( instobj );
	}
}
