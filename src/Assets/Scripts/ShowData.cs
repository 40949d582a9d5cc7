/*
 * Plain record of a CharData with direction, damage, weak-point value, hit and critical image
 * names, hit sound and a critical-and-miss value.
 */
using UnityEngine;
using UnityEngine.Diagnostics;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using LitJson;

public class ShowData {
	public CharData chardata;
	public int fromdirect;
	public int damage;
	public int weakpoint;
	public string hitimage1;
	public string hitimage2;
	public string criticalimage;
	public string hitsound;
	public int criticalandmiss;

	public ShowData () {
	}
}
