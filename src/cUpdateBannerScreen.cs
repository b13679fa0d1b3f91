/*
 * Registers itself on Main and shows the close button on the left for right-to-left languages, on
 * the right otherwise. It forwards banner image bytes to its cUpdateBannerImage and asks the
 * update banners to update the screen each frame.
 */
using UnityEngine;

public class cUpdateBannerScreen : MonoBehaviour, IAwake
{
    public cUpdateBannerImage m_Image;
    public GameObject m_LeftCloseButton;
    public GameObject m_RightCloseButton;

    public void OnAwake()
    {
        Main.UpdateBannerScreen = this;
        Main.ClassInitialised(this);
    }

    private void OnEnable()
    {
        if (I2.Loc.LocalizationManager.IsRight2Left)
        {
            m_RightCloseButton.SetActive(false);
            m_LeftCloseButton.SetActive(true);
        }
        else
        {
            m_RightCloseButton.SetActive(true);
            m_LeftCloseButton.SetActive(false);
        }
    }

    private void Update()
    {
        Main.AdvertsManager.Banners.UpdateBanners.UpdateScreen();
    }

    public void SetImage(byte[] bytes)
    {
        m_Image.SetImage(bytes);
    }
}
