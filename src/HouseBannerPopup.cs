/*
 * Keeps a house ad banner up while this popup is open and logs analytics events. Cancelling hides
 * that banner and brings back the regular banner before closing.
 */
using UnityEngine;

public class HouseBannerPopup : BasePopup
{
    public static HouseBannerPopup Instance { get; private set; }

    protected override void Awake()
    {
        base.Awake();

        animate = false;
        Instance = this;
    }

    public override void Show()
    {
        base.Show();
        AdMob.Instance.ShowHouseBanner();

        SoldeFen.IgaworksManager.FirstTimeExperience("AD_house", string.Empty);
        SoldeFen.IgaworksManager.Retention("AD_house", string.Empty);
    }

    public override void OnBtnCancel()
    {
        AdMob.Instance.HideHouseBanner();
        AdMob.Instance.ShowBanner();

        base.OnBtnCancel();
    }
}
