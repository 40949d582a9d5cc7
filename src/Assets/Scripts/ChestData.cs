/*
 * Plain record of a chest's number, grid position, trap name, lock level and held items.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Diagnostics;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using LitJson;

public class ChestData {
	public int no;
	public int x;
	public int y;
	public string trap;
	public int locklevel;
	public List<ItemData> itemdata;

	public ChestData () {
	}
}
