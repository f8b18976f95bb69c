/*
 * One day cell of a 15-day login stamp board. Start reads the user's consecutive login count,
 * marks days up to the current one as finished, and gives the following day a countdown to the
 * next gift. The cell's image and prize come from dailyRewardsPopup[day - 1], so day is 1-based.
 */
using UnityEngine;
using System.Collections;

public class UI_DS_stamp : MonoBehaviour {

    public UIPanel panelFinish;

    public UILabel timeRemaining;

    public UILabel lblDay;

    public UIPanel  panelNextDay;

    public UILabel lblPresent;

    public UISprite spriteThumb;

    public int day;

    System.TimeSpan ts;

    System.DateTime nextGiftTime;

    bool isNextDay;

    int stamp_period = 15;
    // Use this for initialization
    void Start () {

        // For example, login_continued 3 gives currentDay 2, so days 1 to 3 are finished and day 4
        // counts down; a value of 16 wraps back to currentDay 0.
        int currentDay = (int.Parse(GameProgressManager.GetInstance().User["login_continued"].ToString()) - 1) % stamp_period;

        int nextContinuedTime = int.Parse(GameProgressManager.GetInstance().User["next_login_continued_time"].ToString());

        bool isFinish = day <= (currentDay + 1);

        panelFinish.gameObject.SetActive(isFinish);

        lblDay.text = day.ToString();



        // next_login_continued_time is read as a number of seconds from now.
        nextGiftTime = DorroRix.MonoSingletonBase<OSTimeManager>.instance.UTCNow.AddSeconds(nextContinuedTime);
        isNextDay = day == (currentDay + 1 + 1);
        panelNextDay.gameObject.SetActive(isNextDay);


        spriteThumb.spriteName = (GameProgressManager.GetInstance().dailyRewardsPopup[day - 1] as Hashtable)["img"].ToString();
        lblPresent.text = (GameProgressManager.GetInstance().dailyRewardsPopup[day - 1] as Hashtable)["prize"].ToString();
    }
    void Update()
    {
        if (isNextDay)
        {
            ts = nextGiftTime - DorroRix.MonoSingletonBase<OSTimeManager>.instance.UTCNow;
            if (ts.TotalSeconds > 0)
            {
                // Hours is only the hour component, so a wait longer than 24 hours drops the whole
                // days.
                timeRemaining.text = ts.Hours.ToString("00") + ":" + ts.Minutes.ToString("00") + ":" + ts.Seconds.ToString("00");
            }
            else
            {
                timeRemaining.text = "00:00:00";
            }
        }
    }
}
