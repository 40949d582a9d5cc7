using UnityEngine;
using UnityEngine.UI;

public class UISocial : MonoBehaviour {
	[SerializeField]
	private Image boss;
	[SerializeField]
	private Text result;
	private string comment;
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
