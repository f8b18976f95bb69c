/*
 * Decides when to ask the player for an app review and when to grant the review reward, keeping
 * the reward's due time in PlayerPrefs. Server settings arrive through setReviewInfo, and the
 * reviewed version arrives through the user sync event. coConfirmReviewIfNeeded shows the prompt;
 * a positive answer schedules the reward for 60 seconds later and opens the review URL.
 * coRewardForReviewIfNeeded claims the reward from the server once that time has passed. Due times
 * are kept in a Hashtable by key, and DateTime.MaxValue means nothing is scheduled.
 */
using System;
using System.Collections;
using DorroRix;
using UnityEngine;

public class BRANELOR_ConfirmReviewManager : MonoBehaviour
{
	/// <summary>
	/// Serves as both the PlayerPrefs key and the Hashtable key for the review reward's due time.
	/// </summary>
	private static string KDF_REVIEW_REWARD = "KDF_REWARD_TIME";

	public string url;

	public float reward_coin;

	public bool isReviewEnabled;

	public string user_reviewed_version;

	public float startConfirmReviewAfterPlayTimeInSec;

	public int confirmReviewEveryRound;

	public static BRANELOR_ConfirmReviewManager instance;

	private UIMCSMessageBox confirmReview;

	private Hashtable rewardTimes;

	private void OnEnable()
	{
		GameProgressManager.OnSyncUser += new Action(this.HandleOnSyncUser);
	}

	private void OnDisable()
	{
		GameProgressManager.OnSyncUser -= new Action(this.HandleOnSyncUser);
	}

	public void setReviewInfo(Hashtable reviewInfo)
	{
		// Only a value equal to the string "1" enables reviews; a boxed number 1 would not match.
		this.isReviewEnabled = reviewInfo["enabled"].Equals("1");
		this.reward_coin = float.Parse(reviewInfo["reward_coin"].ToString());
		this.url = reviewInfo["url"].ToString();
	}

	private void HandleOnSyncUser()
	{
		// A missing reviewed_version becomes empty, which compares lower than any non-empty client
		// version, so a player who never reviewed qualifies.
		this.user_reviewed_version = ((GameProgressManager.GetInstance().User["reviewed_version"] == null) ? string.Empty : GameProgressManager.GetInstance().User["reviewed_version"].ToString());
	}

	private void Start()
	{
		BRANELOR_ConfirmReviewManager.instance = this;
		// Reloads a pending reward time, so an accepted review still pays after the app restarts.
		this.restoreRewardTimer(BRANELOR_ConfirmReviewManager.KDF_REVIEW_REWARD);
	}

	private void Update()
	{
	}

	private bool canShowConfirmReview()
	{
		return this.isReviewEnabled && GameProgressManager.GetInstance().isLivedVersion();
	}

	public bool shouldConfirmReview()
	{
		string clientVersion = OS_ClientVersion.instance.ClientVersion;
        // All four conditions must hold. The comparison is ordinal, character by character, so
        // "1.10" sorts below "1.9". With confirmReviewEveryRound 5, the prompt fires at round
        // counts 4, 9, 14 and so on. A value of 0 throws DivideByZeroException.
        return (GameProgressManager.GetInstance().getTotalPlayTime() > this.startConfirmReviewAfterPlayTimeInSec && this.canShowConfirmReview() && string.CompareOrdinal(clientVersion, this.user_reviewed_version) > 0 && GameProgressManager.GetInstance().TotalRoundCnt % this.confirmReviewEveryRound == this.confirmReviewEveryRound - 1);
	}

	public bool shouldRewardForReview()
	{
		string clientVersion = OS_ClientVersion.instance.ClientVersion;
		BRANELORSysUtil.p("shouldConfirmReview: thisAppVer" + clientVersion + " reviewed Ver:" + this.user_reviewed_version);
		// Uses the same version test as shouldConfirmReview, without the play-time and round
		// conditions.
		return this.canShowConfirmReview() && string.CompareOrdinal(clientVersion, this.user_reviewed_version) > 0;
	}

	public IEnumerator coConfirmReviewIfNeeded()
	{
		// The null check stops a second prompt from opening while this one is still held.
		if (this.shouldConfirmReview() && this.confirmReview == null)
		{
			this.confirmReview = ((UnityEngine.Object.Instantiate(Resources.Load("UI/panel confirm review")) as GameObject).GetComponent<UIMCSMessageBox>() as UIMCSMessageBox);
            this.confirmReview.gameObject.SetActive(true);
            if (this.reward_coin > 0f)
            {
                // Both the title and the body replace "###" with the reward amount, formatted by
                // AppConfig.kScoreFormat.
                this.confirmReview.setText(TextManager.GetText("CONFIRM_REVIEW_TITLE").Replace("###", this.reward_coin.ToString(AppConfig.kScoreFormat)), TextManager.GetText("CONFIRM_REVIEW_BODY").Replace("###", this.reward_coin.ToString(AppConfig.kScoreFormat)), TextManager.GetText("CONFIRM_REVIEW_BTN_POSITIVE_TITLE"), TextManager.GetText("CONFIRM_REVIEW_BTN_NEGATIVE_TITLE"));
            }
            else
            {
                this.confirmReview.setText(TextManager.GetText("CONFIRM_REVIEW_NO_REWARD_TITLE"), TextManager.GetText("CONFIRM_REVIEW_NO_REWARD_BODY"), TextManager.GetText("CONFIRM_REVIEW_NO_REWARD_BTN_POSITIVE_TITLE"), TextManager.GetText("CONFIRM_REVIEW_BTN_NEGATIVE_TITLE"));
            }
			yield return StartCoroutine(this.confirmReview.show());
			if (this.confirmReview.dialogResult == UIMCSMessageBox.UIMCS_MESSAGEBOX_RESULT.positive)
			{
                // Makes the reward claimable by coRewardForReviewIfNeeded 60 seconds from now.
                setRewardTimer(BRANELOR_ConfirmReviewManager.KDF_REVIEW_REWARD, 60);
                if (this.reward_coin > 0f)
                {
                    UIMCSMessageBox box = LanteZoTools.createMsgBox(TextManager.GetText("REVEIW_REWARD_INFO_TITLE"),
                        TextManager.GetText("REVEIW_REWARD_INFO_BODY"),
                        TextManager.GetText("DIALOG_OK"), string.Empty);
                    yield return StartCoroutine(box.show());
                    box.close();
                }
                
				// The stored URL is escaped, so it is unescaped before opening.
				Application.OpenURL(WWW.UnEscapeURL(this.url));
			}
            // The prompt closes whichever button was pressed.
            confirmReview.close();
		}
		yield break;
	}

    public IEnumerator coRewardForReviewIfNeeded()
	{
        if (shouldRewardForReview()
            && MonoSingletonBase<OSTimeManager>.instance.UTCNow > getRewardTime(KDF_REVIEW_REWARD))
        {
            MCSWWW www = new MCSWWW(BRANELORServerUtil.instance.getURL_receive_reward("review"));
            yield return StartCoroutine(BRANELORServerUtil.instance.coRequestWWW(www));
            if (www.wwwStatus == MCSWWW.WWW_STATUS.ok)
            {
                Hashtable r = (Hashtable)DorroRix.MiniJSON.jsonDecode(www.www.text);
                GameProgressManager.GetInstance().syncResult(r);
                // The current version is a prefix of this value, so CompareOrdinal(clientVersion,
                // it) is at most 0. Later version checks then fail for this client version.
                user_reviewed_version = OS_ClientVersion.instance.ClientVersion
					+ BRANELORServerUtil.instance.get_api_tail();
                // 60*60*24*365*10 = 315,360,000 seconds, about ten years, which fits in an int.
                // Success and failure both push the time out, so a failed claim is not retried.
                setRewardTimer(KDF_REVIEW_REWARD, 60 * 60 * 24 * 365 * 10);
            }
            else
            {
                setRewardTimer(KDF_REVIEW_REWARD, 60 * 60 * 24 * 365 * 10);
            }
        }
    }

	/// <summary>
	/// Creates the table on first use. An unknown key is stored as MaxValue, meaning not due.
	/// </summary>
	public DateTime getRewardTime(string key)
	{
		if (this.rewardTimes == null)
		{
			this.rewardTimes = new Hashtable();
		}
		if (!this.rewardTimes.ContainsKey(key))
		{
			this.rewardTimes.Add(key, DateTime.MaxValue);
		}
		return (DateTime)this.rewardTimes[key];
	}

	public void setRewardTimer(string key, int n)
	{
		this.setRewardTime(key, MonoSingletonBase<OSTimeManager>.instance.UTCNow.AddSeconds((double)n));
		// Persisted as the text of DateTime.ToBinary, which restoreRewardTimer reads back with
		// FromBinary.
		PlayerPrefs.SetString(key, this.getRewardTime(key).ToBinary().ToString());
		PlayerPrefs.Save();
	}

	public void restoreRewardTimer(string key)
	{
		if (this.rewardTimes == null)
		{
			this.rewardTimes = new Hashtable();
		}
		// An empty string means nothing was saved, so the key falls back to MaxValue. Text that is
		// not numeric makes Convert.ToInt64 throw.
		if (!PlayerPrefs.GetString(key, string.Empty).Equals(string.Empty))
		{
			long val = Convert.ToInt64(PlayerPrefs.GetString(key, string.Empty));
			this.rewardTimes[key] = DateTime.FromBinary(val);
		}
		else
		{
			this.rewardTimes[key] = DateTime.MaxValue;
		}
	}

	/// <summary>
	/// Updates memory only; setRewardTimer calls this and also writes PlayerPrefs.
	/// </summary>
	private void setRewardTime(string key, DateTime val)
	{
		if (this.rewardTimes == null)
		{
			this.rewardTimes = new Hashtable();
		}
		if (!this.rewardTimes.ContainsKey(key))
		{
			this.rewardTimes.Add(key, DateTime.MaxValue);
		}
		this.rewardTimes[key] = val;
	}
}
