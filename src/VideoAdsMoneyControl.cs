using UnityEngine;

/// <summary>
/// The rewarded-video button of the top bar. The coin shop sets which reward it offers: 1 on the
/// diamond page (2 diamonds), otherwise cash (150).
/// </summary>
public class VideoAdsMoneyControl : MonoBehaviour
{
    private int currentType;

    public void SetCurrentType(int type)
    {
        currentType = type;
    }

    public void ClickVideoAds()
    {
        if (currentType == 1)
        {
            SingletonDontDestoryUnity<GameManger>.Instance.ShowVideoAds_Cash();
        }
        else
        {
            SingletonDontDestoryUnity<GameManger>.Instance.ShowVideoAds_Gold();
        }
    }
}
