/*
 * A list cell for one versus-battle log entry held as a Hashtable. load fills the labels from its
 * fields, decrypting the nickname, shows the win or loss panel by clear_rank, and sets the reward
 * button's price. onClickReward claims the reward for log_id and, on success, syncs progress and
 * disables the button. onClickRevenge opens a revenge against challenger_uid. Every handler reads
 * battleLog, so load must run first.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
public class Cell_VSBattleLog : UIMCSCell
{
	public KKNameImgLoader nameImageLoader;
	public KKProfileImgLoader photoLoader;


	public UILabel lblName;
	public UISprite spriteCommanderThumb;
	public UILabel lblPlayerLevel;
	public UILabel lblCommanderLevel;
	public UILabel lblWinRate;
	public UIDragScrollView panelBG;
	public UIDragScrollView panelContents;

    public GameObject pnlWinOnly;
    public GameObject pnlLooseOnly;

    public UILabel lblSubtitleWin;
    public UILabel lblSubtitleLoose;

    public UIMCS_CompletePriceBtn rewardBtn;


    public void Awake() {
        // Both result panels stay hidden until load picks one.
        pnlWinOnly.SetActive(false);
        pnlLooseOnly.SetActive(false);
    }

    bool isNullCell = false;
    public void setNullCell()
    {
        isNullCell = true;
        panelContents.gameObject.SetActive(false);
        panelBG.gameObject.SetActive(true);

        // Background children are made transparent and the button message and collider disabled,
        // so a placeholder cell takes no taps; each child must carry a UIWidget.
        foreach (Transform n in panelBG.transform)
        {
            n.GetComponent<UIWidget>().alpha = 0;
        }

        GetComponent<UIButtonMessage>().enabled = false;
        GetComponent<BoxCollider>().enabled = false;
    }

	Hashtable battleLog;

	public override void loadPhoto() {
		// The profile URL is stored encrypted in the log and is decrypted before loading.
		photoLoader.load(battleLog["challenger_uid"].ToString(), BRANELORCryptography.Decrypt( battleLog["profile_url"].ToString(), true));
	}

	public void load(Hashtable battleLog){
		this.battleLog = battleLog;

        // A clear_rank above 0 counts as a victory, and the same number picks the subtitle key:
        // rank 2 gives VS_BATTLE_RESULT_TITLE_2, and a loss with rank 0 gives
        // VS_BATTLE_RESULT_TITLE_0. A non-integer value makes int.Parse throw.
        int clearRank = int.Parse(battleLog["clear_rank"].ToString());

        bool isVictory = (clearRank>0);
        print("isVictory:" + isVictory);
        pnlWinOnly.SetActive( isVictory);
        pnlLooseOnly.SetActive(!isVictory);

        lblName.text = BRANELORCryptography.Decrypt(battleLog["nick_name"].ToString(), true);

        if(isVictory) {
             lblSubtitleWin.text = TextManager.GetText( "VS_BATTLE_RESULT_TITLE_" + clearRank);
        } else {
            lblSubtitleLoose.text = TextManager.GetText( "VS_BATTLE_RESULT_TITLE_" + clearRank);
        }

		lblPlayerLevel.text = OS_Player.instance.getPlayerLevelByExp( float.Parse( battleLog["reputation_score"].ToString() ) ).ToString();

		string cmdId = battleLog["commander_id"].ToString();
		OS_DB_Commander cmd = OS_CommanderDB.instance.getDB(cmdId);
		spriteCommanderThumb.spriteName = cmd.faceSprite;
		// [FFFF00]…[-] is NGUI colour markup that shows the level number in yellow.
		lblCommanderLevel.text = string.Format( "LV.[FFFF00]{0}[-]", OS_CommanderDB.instance.getCommanderLevel(cmdId,float.Parse(battleLog["commander_exp"].ToString())));

        // The localized WIN_RATE_TITLE, wrapped in parentheses, is the format string: {0} receives
        // the total battle count and {1} the win count.
        lblWinRate.text = string.Format( "(" + TextManager.GetText ("WIN_RATE_TITLE")+")", int.Parse(battleLog["vs_total_battle_cnt"].ToString()), int.Parse(battleLog["vs_win_cnt"].ToString()));

        // reward_type must exactly match a PRICE_TYPE name, or Enum.Parse throws.
        rewardBtn.setPrice((GameProgressManager.PRICE_TYPE)Enum.Parse(typeof(GameProgressManager.PRICE_TYPE), battleLog["reward_type"].ToString()), int.Parse(battleLog["reward_qty"].ToString()));
	}

	IEnumerator onClickReward() {
		MCSWWW www = new MCSWWW(BRANELORServerUtil.instance.getURL_get_reward_vs_battle_log( battleLog["log_id"].ToString()));
		yield return StartCoroutine( BRANELORServerUtil.instance.coRequestWWW(www));
		// When the request fails nothing changes, so the button stays enabled for another try.
		if(www.wwwStatus ==MCSWWW.WWW_STATUS.ok ) {
			Hashtable r = (Hashtable) DorroRix.MiniJSON.jsonDecode(www.www.text);
			GameProgressManager.GetInstance().syncResult(r);

            rewardBtn.lblTitle.text = TextManager.GetText("REWARD_DONE_TITLE");
            rewardBtn.GetComponent<UIButton>().isEnabled = false;

            KakaoLBManager.instance.toast(TextManager.GetText("VS_BATTLE_REWARD_DONE_TITLE"), TextManager.GetText("VS_BATTLE_REWARD_DONE_BODY"));
		}

	}

    private void onClickRevenge() {
        LanteZoManager.instance.openRevenge(battleLog["challenger_uid"].ToString());
    }




}
