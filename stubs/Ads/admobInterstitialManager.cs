// Stand-in for the AdMob interstitial service: it never has an ad to show,
// so every request answers the caller's "adfail_<mode>" method at once.
using UnityEngine;

public class admobInterstitialManager : MonoBehaviour
{
    public void interstitialShow(string mode, GameObject callobj)
    {
        Debug.Log("広告なし: " + mode);
        callobj.SendMessage("adfail_" + mode.ToLower());
    }
}
