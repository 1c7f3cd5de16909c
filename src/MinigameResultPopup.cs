/*
 * Shows the end-of-round result. Show records a new high score, turns the score into coins, posts
 * the high score to the leaderboard, may show an interstitial ad, and logs play-count analytics.
 * Play and Exit close the popup and then open the game panel or the start panel.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MinigameResultPopup : BasePopup
{
    private float saveCooltime;

    public Text txtScore;
    public Text txtHighScore;
    public Text txtCoin;

    public GameObject imgNewRecord;
    private TweenScale scaleNewRecord;

    private string scene;

    private bool waitCooltime = true;

    public static MinigameResultPopup Instance { get; private set; }

    protected override void Awake()
    {
        base.Awake();

        Instance = this;
    }

    public void Show(int score, string scene)
    {
        base.Show();

        SoundManager.Instance.Play("score_popup");

        // The comparison is strict, so matching the high score shows no new-record badge.
        if (score > UserDataManager.HighScore)
        {
            imgNewRecord.SetActive(true);
            UserDataManager.HighScore = score;
        }
        else
        {
            imgNewRecord.SetActive(false);
        }
        
        txtScore.text = score.ToString("N0");
        txtHighScore.text = UserDataManager.HighScore.ToString("N0");
        // Integer division gives one coin per 2000 points; e.g. 4999 gives 2, and anything below
        // 2000 gives 0.
        int getCoin = score / 2000;
        txtCoin.text = getCoin.ToString("N0");

        // 돈 획득!
        UserDataManager.Coin += getCoin;

        this.scene = scene;

        waitCooltime = true;
        saveCooltime = 0f;

        // 리더보드 점수
        SoldeFen.GPGSManager.Instance.PostScore(UserDataManager.HighScore);

        // 광고
        if (AppData.InterstitialTime + 120L < TimeManager.CurrentTime)
        {
            // A stored time of 0 means no ad has been shown yet. The first qualifying result only
            // stamps the time, so the first ad waits for a later result at least 120 time units
            // on.
            if (AppData.InterstitialTime > 0)
            {
                AdMob.Instance.ShowInterstitial();

                // Ads 1 to 9 are each logged by number; once the count reaches 10, they share one
                // bucket.
                if (++AppData.InterstitialCount < 10)
                {
                    if (AppData.InterstitialCount == 1)
                        SoldeFen.IgaworksManager.FirstTimeExperience(string.Format("AD_banner_full{0}", AppData.InterstitialCount), string.Empty);
                    SoldeFen.IgaworksManager.Retention(string.Format("AD_banner_full{0}", AppData.InterstitialCount), string.Empty);
                }
                else
                {
                    SoldeFen.IgaworksManager.Retention("AD_banner_full10over", string.Empty);
                }
            }

            AppData.InterstitialTime = TimeManager.CurrentTime;
        }

        // Plays 1 to 10 log first-time events; plays up to 19 log numbered retention; later plays
        // share one bucket.
        if(++AppData.PlayCount <= 10)
        {
            SoldeFen.IgaworksManager.FirstTimeExperience(string.Format("Play{0}", AppData.PlayCount), string.Empty);
        }

        if(AppData.PlayCount < 20)
        {
            SoldeFen.IgaworksManager.Retention(string.Format("Play{0}", AppData.PlayCount), string.Empty);
        }
        else
        {
            SoldeFen.IgaworksManager.Retention("Play20over", string.Empty);
        }
    }

    private IEnumerator AnimScore()
    {
        float time = 0f;
        float duration = 0.5f;

        while(time < duration)
        {
            yield return null;
        }
    }

    private IEnumerator AnimNewRecord()
    {
        float time = 0f;
        float duration = 0.5f;

        while(time < duration)
        {
            yield return null;
        }
    }

    private IEnumerator AnimCoin()
    {
        float time = 0f;
        float duration = 0.5f;

        while(time < duration)
        {
            yield return null;
        }
    }

    public void OnBtnPlay()
    {
        // The popup closes first, then the game panel opens for another round.
        OnBtnOK();
        PopGamePanel.Instance.Show();
    }

    public void OnBtnExit()
    {
        OnBtnOK();
        StartPanel.Instance.Show();
    }
}
