/*
 * Keeps this component's object alive across scene loads; Start and Update do nothing.
 */
using UnityEngine;

/// <summary>
/// デバッグ用のUI
/// </summary>
public class UIDebug : MonoBehaviour
{
    private void Awake()
    {
        // シーン切り替わっても破棄しない
        DontDestroyOnLoad(this);
    }

    private void Start()
    {
    }

    private void Update()
    {
    }
}
