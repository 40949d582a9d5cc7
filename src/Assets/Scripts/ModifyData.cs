/*
 * Describes a modification type with id, equip, max and overlap values plus localized name and
 * info, indexed by the current language setting.
 */
using UnityEngine;
using UnityEngine.Diagnostics;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using LitJson;

public class ModifyData {
	public string id;
	public int equip;
	public string[] name;
	public string[] info;
	public int max;
	public int overlap;

	public ModifyData () {
	}
	public string getId() {
		return( id );
	}
	public string getName() {
		return( name[ gameManager.systemData.language ] );
	}
	public string getInfo() {
		return( info[ gameManager.systemData.language ] );
	}
}
