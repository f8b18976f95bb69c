/// <summary>
/// One user of a ranking or friend list as the server sends it: who they are, their scores and
/// counters, their leading commander, and whether they may be sent a ticket.
/// </summary>
public class BRANELORSocialUser {
	public string id;
	public int rankPosition;
	public string name;
	public string profile_url;
	public int score;
	public int highscore;
	public int lastweek_score;
	public int levelScore;
	public string commander_id;
	public float commander_exp;
	public float commander_special_level;
	public int clear_rank;
	public int kill_cnt;
	public int distance;
	public int total_battle_cnt;
	public int win_cnt;
	public int battle_point;
	public bool allowMessage;

	public BRANELORSocialUser(string id, int rankPosition, string name, string profile_url, int score, int highscore,
		int lastweek_score, int levelScore, string commander_id, float commander_exp, float commander_special_level,
		int clear_rank, int kill_cnt, int distance, int total_battle_cnt, int win_cnt, int battle_point, bool allowMessage) {
		this.id = id;
		this.rankPosition = rankPosition;
		this.name = name;
		this.profile_url = profile_url;
		this.score = score;
		this.highscore = highscore;
		this.lastweek_score = lastweek_score;
		this.levelScore = levelScore;
		this.commander_id = commander_id;
		this.commander_exp = commander_exp;
		this.commander_special_level = commander_special_level;
		this.clear_rank = clear_rank;
		this.kill_cnt = kill_cnt;
		this.distance = distance;
		this.total_battle_cnt = total_battle_cnt;
		this.win_cnt = win_cnt;
		this.battle_point = battle_point;
		this.allowMessage = allowMessage;
	}
}
