/*
 * Groups ShowData entries in a list made empty at construction; addShowdata appends without
 * checks, and EffectData in turn lists these.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Diagnostics;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using LitJson;

public class NumData {
	public List<ShowData> showdatas;
	public NumData () {
		showdatas = new List<ShowData>();
	}
	public void addShowdata( ShowData showdata ) {
		showdatas.Add( showdata );
	}
}
