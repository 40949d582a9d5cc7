/*
 * Plain data holder pairing a float rate with a weakness flag.
 */
using UnityEngine;
using UnityEngine.Diagnostics;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using LitJson;

public class AttributeData {
    public float attributerate;
	public bool isweak;

	public AttributeData () {
	}
}
