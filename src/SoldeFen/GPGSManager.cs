/*
 * Reports to UnityEngine.Social: the player signs in when the component starts, scores go to one
 * leaderboard, and the dog and box achievements get the percentage of their thresholds reached.
 * Instance is set in Awake, so it is null until this object has woken, and a later instance
 * replaces it. Every callback goes to OnReported, which only logs a failure.
 */
using UnityEngine;

namespace SoldeFen
{
    /// <summary>
    /// The leaderboard and the achievements, through UnityEngine.Social. An achievement's progress is
    /// the share of its count reached, in percent.
    /// </summary>
    public class GPGSManager : MonoBehaviour
    {
        public const string LEADERBOARD_HIGH_SCORE = "leaderboard_high_score";

        /// <summary>
        /// The counts and ids arrays are parallel: counts[i] is the threshold for ids[i].
        /// </summary>
        private static readonly int[] DOG_COUNTS = new int[] { 5, 10, 20, 30 };
        private static readonly string[] ACHIEVEMENT_DOGS = new string[] { "achievement_5_dogs", "achievement_10_dogs", "achievement_20_dogs", "achievement_30_dogs" };

        private static readonly int[] BOX_COUNTS = new int[] { 1, 10, 50, 100 };
        private static readonly string[] ACHIEVEMENT_BOXES = new string[] { "achievement_1_box", "achievement_10_boxes", "achievement_50_boxes", "achievement_100_boxes" };

        public static GPGSManager Instance { get; private set; }

        private void Awake()
        {
            Instance = this;
        }

        private void Start()
        {
            Social.localUser.Authenticate(OnReported);
        }

        public void PostScore(long score)
        {
            Social.ReportScore(score, LEADERBOARD_HIGH_SCORE, OnReported);
        }

        public void ShowLeaderBoard()
        {
            Social.ShowLeaderboardUI();
        }

        public void ShowAchievements()
        {
            Social.ShowAchievementsUI();
        }

        public void CheckAchievementDogs()
        {
            Report(ACHIEVEMENT_DOGS, DOG_COUNTS, AppData.DogCount);
        }

        /// <summary>
        /// Counts the boxes got: those waiting in the slots and those opened.
        /// </summary>
        public void CheckAchievementsBoxes()
        {
            int count = 0;
            // Only GiftOpenCount entries 1 to 3 are added, and a slot counts as holding a box when
            // its value is zero or more.
            for (int i = 1; i <= 3; i++)
            {
                count += AppData.GiftOpenCount[i];
            }
            for (int i = 0; i < 4; i++)
            {
                if (AppData.GiftSlot[i] >= 0)
                    count++;
            }

            Report(ACHIEVEMENT_BOXES, BOX_COUNTS, count);
        }

        private void Report(string[] ids, int[] counts, int count)
        {
            for (int i = 0; i < ids.Length; i++)
            {
                // The float division keeps fractions: with count 7, the thresholds 5, 10, 20 and
                // 30 give 140 clamped to 100, then 70, 35 and about 23.3. Every achievement is
                // reported on each call.
                Social.ReportProgress(ids[i], Mathf.Clamp(count * 100f / counts[i], 0f, 100f), OnReported);
            }
        }

        private void OnReported(bool success)
        {
            if (!success)
                Debug.Log("GPGS : not signed in");
        }
    }
}
