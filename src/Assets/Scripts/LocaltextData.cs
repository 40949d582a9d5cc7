/*
 * Pairs a text id with an array of per-language strings; clone builds an independent copy by
 * serializing to JSON with LitJson and parsing it back.
 */
using System;
using UnityEngine;
using UnityEngine.Diagnostics;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using LitJson;

[Serializable]
public class LocaltextData {
	public string id;
	public string[] text;

	public LocaltextData () {
	}
	public LocaltextData clone() {
		string jsonstr = JsonMapper.ToJson(this);                                             
		return JsonMapper.ToObject<LocaltextData>(jsonstr);
	}
}
