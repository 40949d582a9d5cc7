/*
 * Holds a list of NumData, empty at construction, which addChar appends to without null or
 * duplicate checks.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Diagnostics;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using LitJson;

public class EffectData {
	public List<NumData> numdatas;
	public EffectData () {
		numdatas = new List<NumData>();
	}
	public void addChar( NumData numdata ) {
		numdatas.Add( numdata );
	}
}
