///======================================
/// ゲームオーバーエフェクトマネージャ
///======================================
using UnityEngine;

/// <summary>
/// Start and Update are empty, so this component adds no runtime behavior.
/// </summary>
public class effectGameover : MonoBehaviour {

    /// <summary>
    /// Start
    /// </summary>
    void Start () {

	}

    /// <summary>
    /// Update
    /// </summary>
    void Update () {

	}
}
