using UnityEngine;
using UnityEngine.UI;

public class cameraManager : MonoBehaviour
{
    // Use this for initialization
    void Awake()
    {
    }

    // Use this for initialization
    void Start()
    {
    }

    private void CreateBackgroundCamera()
    {
    }
}
