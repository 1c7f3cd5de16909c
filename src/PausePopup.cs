/*
 * A settings popup whose toggle mirrors SoundManager.Mute. Its main button leaves the game panel
 * for the start panel, or quits the app when the game panel is not showing.
 */
using UnityEngine;
using UnityEngine.UI;
using SoldeFen;

public class PausePopup : BasePopup
{
    public Toggle btnSound;

    public static PausePopup Instance { get; private set; }

    protected override void Awake()
    {
        base.Awake();

        Instance = this;
    }

    protected override void Start()
    {
        base.Start();

        // The toggle being on means sound is muted.
        btnSound.isOn = SoundManager.Instance.Mute;
    }

    public void OnBtnMain()
    {
        if (PopGamePanel.Instance.Visible)
        {
            PopGamePanel.Instance.Hide();
            StartPanel.Instance.Show();
        }
        else
        {
            Application.Quit();
        }

        OnBtnOK();
    }

    public void OnToggleSound(bool isOn)
    {
        SoundManager.Instance.Mute = isOn;
    }
}
