/*
 * Gathers static helpers used across the game: Game Center id and profile-URL conversion, NGUI
 * text for stat upgrades, skill modifiers read from GameProgressManager, and daily-stamp and
 * ticket timers kept in PlayerPrefs. It also covers prefab and message-box loading, pooled object
 * creation and removal, recursive directory copy, GUI raycasts, and radius searches for units
 * around an OS_LifeMover by side. Most helpers stand alone. The shared pieces are statData, which
 * onNeedResetLevel clears and getStatBase_speed reads, and the PlayerPrefs keys that each set/get
 * pair must agree on.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DorroRix;

public class GameUtil : MonoBehaviour {
	/// <summary>
	/// Prefix for the per-user PlayerPrefs key that holds the ticket expiry; setTicketTimeCounter
	/// and restoreTicketTimeCounter both append the uid to it.
	/// </summary>
	public static string kDF_TICKET_SENT = "DF_TICKET_SENT_";
	/// <summary>
	/// Per-fighter stat lists indexed by fighter index; getStatBase_speed reads entry 0 of a
	/// fighter's list, so this must be filled before that call.
	/// </summary>
	public static System.Collections.ArrayList statData; 
	private static System.Collections.ArrayList weaponStat;

	public static string appstoreURL() {
		return (  MonoSingletonBase<BRANELORServerGameSettingConfigManager>.instance.config.playstoreUrl );
	}

	/// <summary>
	/// Returns true only when a BRANELOREveryPlayControl exists and was recording, in which case
	/// the recording is stopped; otherwise nothing changes.
	/// </summary>
	public static bool stopRecordingIfNeeded () {
		BRANELOREveryPlayControl epc = FindObjectOfType<BRANELOREveryPlayControl>() as BRANELOREveryPlayControl;
		
		if ( epc != null) {
			bool bRecording = epc.isRecording;
			if (bRecording ) {
				FindObjectOfType<BRANELOREveryPlayControl>().StopRecording();
				return true;
			}
		}
		
		return false;
	}

	public static string getSplashSceneName() {
		return "splash_" + AppConfig.config_name;
	}

#region user

	/// <summary>
	/// Converts a game center id to a uid by substituting its digits
	/// </summary>
	/// <returns>The game center id to UI.</returns>
	/// <param name="gcid">Gcid.</param>
	public static string getGameCenterIdToUID (string gcid) {
		// Strips the "G:" prefix, maps each digit character through the fixed table by position,
		// and passes every other character through unchanged before prefixing "AGC".
		gcid = gcid.Replace("G:", string.Empty);
		string digits = "5426801397";
		System.Collections.Hashtable digitMap = new System.Collections.Hashtable();
		for (int i = 0; i < digits.Length; i++) {
			// The key is the character code of digit i, which matches the (int)gcid[i] lookups
			// below.
			digitMap.Add((int) (i.ToString())[0], digits[i]);
		}
		System.Text.StringBuilder builder = new System.Text.StringBuilder();
		for (int i = 0; i < gcid.Length; i++) {
			// Characters with no table entry, such as letters, are appended as they are.
			builder.Append( digitMap.ContainsKey((int) gcid[i] ) ? digitMap[(int) gcid[i] ] : (object) gcid[i]);
		}
		return ("AGC" + builder.ToString());
	}

	/// <summary>
	/// Convert gamecenter profile (UGUI) To gamecenter id (GCID)
	/// </summary>
	/// <param name="profileURL">Profile URL.</param>
	public static string profileURLToGameCenterID(string profileURL) {
		return ( profileURL.Replace("__GC__", string.Empty) );
	}

	/// <summary>
	/// For gamecenter, add __GC__ to uid as profile URL
	/// </summary>
	/// <returns>The profil URL.</returns>
	/// <param name="uid">Uid.</param>
	public static string GameCenterProfileUrl(string uid) {
		return "__GC__" + uid;
	}
	
	public static bool isGameCenterProfileUrl(string url) {
		return  url.StartsWith("__GC__");
	}
	
#endregion
	
#region widget util

	public static void setMedal(UISprite sprite_medal, int position) {
		// Positions below 4 show a medal sprite with a two-digit suffix, so position 2 uses
		// "BK_GUI_medal_02"; zero and negative values also fall in this branch.
		if (position < 4) {
			sprite_medal.gameObject.SetActive(true);
			sprite_medal.spriteName = "BK_GUI_medal_"+ (position).ToString("00");
		}
		else {
			sprite_medal.gameObject.SetActive(false);
		}
	}

#endregion
	
#region notification util

	public static bool isInvitationEvent(System.Collections.Hashtable notice) {
		// Returns false when "link" is missing or not a Hashtable, or when its "url" is missing or
		// not a string.
		Hashtable linkObj = notice["link"] as Hashtable;
		if(linkObj == null)
			return false;
		
		string url = linkObj["url"] as string;
		
		if(url == null)
			return false;
		
		return url.StartsWith("gs://invite");
	}

#endregion
	
#region ranking board related
	
	public static string getRankingBoardScore(int score) {
		// Zero and negative scores show the localized "NO_SCORE" text instead of a number.
		if (score > 0)
			return score.ToString(AppConfig.kScoreFormat) ;
		 return TextManager.GetText("NO_SCORE");
	}
	
#endregion

	public static string getStatUpgradeValTitle(int skill, int skillLevel, int planeIndex, bool equippedSkill) {
		if (!equippedSkill) {
			if (skillLevel > 0)
				return "[FFFF00]" +TextManager.GetText("SKILL_NAME_"+ skill) + "[-]"+ "\nLV." + skillLevel + "\n[00FF00]" + getStatUpTitleBySkill(skill, skillLevel) + "[-]" ;
			else
				return "[FFFF00]" +TextManager.GetText("SKILL_NAME_"+ skill) + "[-]"+ "\nLV."  + skillLevel + "\n ";
		}
		
		
		string lvstr = skillLevel.ToString();
		bool isMax =false;
		
		// Only the equipped path shows "MAX" for level 9 and above; the unequipped path above
		// always prints the plain level number. Level 0 ends with a blank line instead of the
		// bonus text.
		isMax = (skillLevel >= 9);
		
		if (isMax )
			lvstr = "[00FF00]MAX[-]";
		
		if (skillLevel > 0)
			return "[FFFF00]" +TextManager.GetText("SKILL_NAME_"+ skill) + "[-]"+ "\nLV." + lvstr + "\n[00FF00]" + getStatUpTitleBySkill(skill, skillLevel) + "[-]" ;
		else
			return "[FFFF00]" +TextManager.GetText("SKILL_NAME_"+ skill) + "[-]"+ "\nLV."  + lvstr + "\n ";
	}
	
	/// <summary>
	/// Gets the stat up title by skill.
	/// </summary>
	/// <returns>The stat up title by skill.</returns>
	/// <param name="skill">Skill.</param>
	/// <param name="skillLevel">Skill level.</param>
	public static string getStatUpTitleBySkill(int skill, int skillLevel) {
		// Builds the visible bonus text from the level, for example speed level 3 gives "+ 180"
		// and the meters text, and cd level 3 gives "+ 1.5" and the seconds text. Any other skill
		// value returns an empty string.
		if (skill == ((int)UIMCSStatUpgradeMessageBox.STAT_UPGRADE_KEY.attack) )
			return "+"+ (skillLevel * 5).ToString() ;
		else if (skill == ((int)UIMCSStatUpgradeMessageBox.STAT_UPGRADE_KEY.speed) ) 
			return "+ "+ (skillLevel * 60).ToString("0") + TextManager.GetText("T__METERS");
		else if (skill == ((int)UIMCSStatUpgradeMessageBox.STAT_UPGRADE_KEY.crit) ) 
			return "+ "+ (skillLevel * 2).ToString() +"%";
		else if (skill == ((int)UIMCSStatUpgradeMessageBox.STAT_UPGRADE_KEY.cd) ) 
			return "+ "+ (skillLevel * 0.5f).ToString("0.0") + TextManager.GetText("T__SECONDS");

		return string.Empty;
	}
	
	/// <summary>
	/// Returns the number that getStatValueTextColor and getStat_skill_power use: attack and speed
	/// give 5 per level, crit gives 1, cd gives 3, and anything else gives 0.
	/// </summary>
	public static int getStatUpgradeDisplayParamValBySkill(UIMCSStatUpgradeMessageBox.STAT_UPGRADE_KEY skill, int skillLevel) {
		if (skill == UIMCSStatUpgradeMessageBox.STAT_UPGRADE_KEY.attack ) 
			return skillLevel * 5;
		else if (skill == UIMCSStatUpgradeMessageBox.STAT_UPGRADE_KEY.speed ) 
			return skillLevel * 5;
		else if (skill ==UIMCSStatUpgradeMessageBox.STAT_UPGRADE_KEY.crit ) 
			return skillLevel;
		else if (skill == UIMCSStatUpgradeMessageBox.STAT_UPGRADE_KEY.cd ) 
			return skillLevel * 3;
		return 0;
	}
	
	/// <summary>
	/// Gets the game parameter value to multiply by skill level 
	/// Used mostly in power calculation for now
	///
	/// We are using ADDITIVE increase for ability increase... ADDITIVE means 
	/// We JUST ADD future statistical increase numbers.... for example
	/// +25%...
	/// 
	/// multiplicative means
	/// +25, then +15 will become 1.25 * 1.15
	/// 
	/// Additive means
	/// +25 then +15 will become 1.25 + 0.15
	/// 
	/// Whatever you decide, make sure it stays concistent THROUGHOUT the game.
	/// </summary>
	/// <returns>The game parameter value modifier by skill level.</returns>
	/// <param name="playerIndex">Player index.</param>
	/// <param name="skill">Skill.</param>
	public static float getGameParamValModifierBySkillLevel(int playerIndex, UIMCSStatUpgradeMessageBox.STAT_UPGRADE_KEY skill) {
		int skillLevel = getStatSkillLevel(playerIndex, skill);
		
		int key = (int)skill;
		float rt = 0;
		// Modifiers grow additively per level, so attack level 4 gives 0.6 and speed level 4 gives
		// 0.24. Crit is in whole percent, 2 per level, and a skill with no branch gives 0.
		if(key ==  (int)UIMCSStatUpgradeMessageBox.STAT_UPGRADE_KEY.attack ) // Power
			rt = 0.15f * skillLevel;
		else if (key ==(int)UIMCSStatUpgradeMessageBox.STAT_UPGRADE_KEY.speed) //speed
			rt = 0.06f* skillLevel;
		else if (key ==(int) UIMCSStatUpgradeMessageBox.STAT_UPGRADE_KEY.crit ) //crit %
			rt = 2 * skillLevel;
		else if (key == (int)UIMCSStatUpgradeMessageBox.STAT_UPGRADE_KEY.cd ) 
			rt = 0.5f * skillLevel;
		
		return rt;
	}
	
	public static GameObject loadPet(int petIndex) {
		Debug.Log("Load:Pet/AuxPlane_"+(petIndex+1).ToString("00"));
		// petIndex is zero-based while prefab names start at 01, so index 0 loads
		// "Pet/AuxPlane_01".
		return Instantiate(Resources.Load("Pet/AuxPlane_"+ (petIndex+1).ToString("00") ) ) as GameObject;
	}
	
	public static UIMCSMessageBox createMessageBox(string title, string body, string btnPositiveTitle, string btnNegativeTitle, float z) 
    {
		GameObject messageBoxAsset = Resources.Load("UI/panel messagebox") as GameObject;
		GameObject msgBox = Instantiate(messageBoxAsset) as GameObject;
		UIMCSMessageBox mcsmsgBox = msgBox.GetComponent<UIMCSMessageBox>();
		mcsmsgBox.setText(title, body, btnPositiveTitle, btnNegativeTitle);
		return mcsmsgBox;
	}
	
	public static void onNeedResetLevel() {
		// After this, getStatBase_speed cannot be called until statData is filled again.
		statData = null;
	}

	/// <summary>
	/// Gets the state leavel.
	/// </summary>
	/// <returns>The state leavel.</returns>
	/// <param name="fighterIndex">Fighter index.</param>
	/// <param name="skill">Skill.</param>
	public static int getStatSkillLevel(int fighterIndex, UIMCSStatUpgradeMessageBox.STAT_UPGRADE_KEY skill) {
		System.Collections.ArrayList allStat  = GameProgressManager.GetInstance().getStatUpgradesForFighter(fighterIndex);
		
		if (allStat != null)
			return int.Parse( allStat[(int)skill].ToString() )  ;
		
		return 0;
	}

	public static int getStatBase_speed(int fighterIndex) {
		// Reads the first value of the fighter's entry, which requires statData to be non-null and
		// to hold an ArrayList at fighterIndex.
		int value = int.Parse( (statData[fighterIndex] as System.Collections.ArrayList)[0].ToString() );
		return value;
	}

	/// <summary>
	/// Gets the color of the stat value text.
	/// </summary>
	/// <returns>The stat value text color.</returns>
	/// <param name="fighterIndex">Fighter index.</param>
	/// <param name="skill">Skill.</param>
	public static string getStatValueTextColor(int fighterIndex, UIMCSStatUpgradeMessageBox.STAT_UPGRADE_KEY skill) {
		System.Collections.ArrayList allStat  = GameProgressManager.GetInstance().getStatUpgradesForFighter(fighterIndex);
		
		if (allStat != null) {
			// Green is chosen for any positive display value; a missing list or a zero value gives
			// white.
			int playerVal = getStatUpgradeDisplayParamValBySkill(skill, int.Parse(allStat[(int)skill].ToString()) ) ;
			if ( playerVal > 0) return "00FF00";
		}
		
		return "FFFFFF";
	}

	public static int getStat_skill_power(int fighterIndex)	
	{
		System.Collections.ArrayList allStat  = GameProgressManager.GetInstance().getStatUpgradesForFighter(fighterIndex);
		int powerVal = 0;
		if (allStat != null) {
			// Entry 0 of the upgrade list is read directly and treated as the attack level.
			powerVal = getStatUpgradeDisplayParamValBySkill(UIMCSStatUpgradeMessageBox.STAT_UPGRADE_KEY.attack, int.Parse(allStat[0].ToString()) ) ;
		}
		return powerVal;
	}


	public static string getStatWeapon(int fighterIndex, int weaponIndex)
	{
		return string.Empty;
	}

#region mail functions
	
	public static bool isMailFromGM(Hashtable mail) {		
		// Mail counts as from the GM only when "sender" is present and its text is exactly "0".
		return (mail["sender"] != null && mail["sender"].ToString().Equals("0"));
	}
	#endregion
	
	#region Textmanager Related Function 
	public static void setRandomText(UILabel lbl, string[] txt)
	{
		// Random.Range with int bounds excludes the upper bound, so every index is valid. The
		// array must be non-empty, and any "<br>" becomes a line break.
		lbl.text = txt[ UnityEngine.Random.Range(0, txt.Length)].Replace("<br>", "\n");
	}
	#endregion
	
	#region daily stamp
	
	/// <summary>
	/// Get today's stamp
	/// </summary>
	/// <returns>The today stamp.</returns>
	private static string getTodayStamp() {
		// The stamp is the UTC date only, formatted by the current culture, so the stored and
		// compared stamps must come from the same culture.
		return MonoSingletonBase<OSTimeManager>.instance.UTCNow.ToShortDateString();
	}
	
	public static bool needOpenDailyStamp() {
		string lastOpenDateStamp = PlayerPrefs.GetString("DF_DAILY_STAMP_LAST_OPEN", string.Empty);
		Debug.Log("lastOpenDateStamp:" +lastOpenDateStamp);
		// An empty stored value never matches today's stamp, so the stamp opens on first run;
		// setDailyStampOpend then suppresses it until the date changes.
		if (lastOpenDateStamp.Equals(getTodayStamp()))
			return false;
		return true;
	}
	
	public static bool isDailyStampUpdate() {

		int userLastContinued = int.Parse ( GameProgressManager.GetInstance().User["login_contined_last"].ToString() );
		int userContinued = int.Parse (GameProgressManager.GetInstance().User["login_continued"].ToString());	
		
		
		// Reports an update whenever the two login-continuation counters in the user record
		// differ; both fields must be present and parse as int.
		if ( userLastContinued!= userContinued)
			return true;
		return false;
	}
	
	public static void setDailyStampOpend() {
		PlayerPrefs.SetString("DF_DAILY_STAMP_LAST_OPEN", getTodayStamp());
	}
	
	#endregion
	
	
	#region "Ticket Time"
	
	/// <summary>
	/// Loads the actual UI prefab.
	/// </summary>
	/// <returns>The U.</returns>
	/// <param name="ui_prefab">User interface prefab.</param>
	public static GameObject loadUI(string ui_prefab) {
		return ((GameObject)Instantiate(Resources.Load("UI/" + ui_prefab)));
	}
	
	public static System.Collections.IEnumerator loadUI(MonoBehaviour host, string ui_prefab) {
		// Yields one frame at a time until the instantiated UI object is destroyed, because
		// Unity's null check turns true for a destroyed object.
		GameObject rt = ((GameObject)Instantiate(Resources.Load("UI/" + ui_prefab)));
		while (rt != null ) {
			yield return null;
		}
	}
	
	/// <summary>
	/// Sets the ticket time counter. 
	/// </summary>
	/// <returns>The ticket time counter.</returns>
	/// <param name="uid">UID.</param>
	public static System.DateTime setTicketTimeCounter(string uid, int n) {
		// The expiry is n seconds from the server-synced UTC time and is stored as
		// DateTime.ToBinary text so it can be restored exactly.
		System.DateTime expire =MonoSingletonBase<OSTimeManager>.instance.UTCNow.AddSeconds(n);
		
		PlayerPrefs.SetString(kDF_TICKET_SENT + uid, expire.ToBinary().ToString());
		PlayerPrefs.Save();
		
		return expire;
	}
	
	public static System.DateTime restoreTicketTimeCounter(string uid) {
		System.DateTime ticketedTime ;
		// A missing key gives DateTime.MinValue, which reads as an expiry already past.
		if (!PlayerPrefs.GetString(kDF_TICKET_SENT+uid, string.Empty).Equals(string.Empty) ) {
			long b = Convert.ToInt64( PlayerPrefs.GetString(kDF_TICKET_SENT + uid, string.Empty) );
			ticketedTime = System.DateTime.FromBinary(b);
		}
		else {
			ticketedTime = System.DateTime.MinValue;
		}
		
		return ticketedTime;
	}
	#endregion
	public static long UnixTimeNow()
	{
		// Seconds since 1970-01-01 are truncated to a whole number by the cast to long.
		return (long) (MonoSingletonBase<OSTimeManager>.instance.UTCNow - new DateTime(1970,1,1,0,0,0) ).TotalSeconds;
	}
	
	#region Downloader Related Methods
	public static void DirectoryCopy(string sourceDirName, string destDirName, bool copySubDirs, bool overwrite =true) {
		System.IO.DirectoryInfo dir = new System.IO.DirectoryInfo(sourceDirName);
		System.IO.DirectoryInfo[] dirs = dir.GetDirectories();
		
		if (!dir.Exists)
		{
			throw new System.IO.DirectoryNotFoundException(
				"Source directory does not exist or could not be found: "
					+ sourceDirName);
		}
		
		// If the destination directory doesn't exist, create it.
		if (!System.IO.Directory.Exists(destDirName) )
		{
			System.IO.Directory.CreateDirectory(destDirName);
		}
		
		// Get the file contents of the directory to copy.
		System.IO.FileInfo[] files = dir.GetFiles();
		
		// Every top-level file is copied into the destination, replacing existing files when
		// overwrite is true.
		foreach (System.IO.FileInfo file in files)
		{
			// Create the path to the new copy of the file.
			string temppath = System.IO.Path.Combine(destDirName, file.Name);
			
			file.CopyTo(temppath, overwrite);

			
		}
		
		// If copySubDirs is true, copy the subdirectories.
		if (copySubDirs)
		{
			// Recursion passes the same flags down, so the whole tree is copied only when
			// copySubDirs is true.
			foreach (System.IO.DirectoryInfo subdir in dirs)
			{
				// Create the subdirectory.
				string temppath = System.IO.Path.Combine(destDirName, subdir.Name);
				
				// Copy the subdirectories.
				DirectoryCopy(subdir.FullName, temppath, copySubDirs, overwrite);
			}
		}
	}
	#endregion
#region Open URL Related methods

	public static void openAppStore() {
		Application.OpenURL(  appstoreURL() );
	}
	
	#endregion

	#region gui interaction
	
	public static bool isGUIHit(Vector2 pos, Camera cam) {
		Ray r = cam.ScreenPointToRay(pos);
		// Only colliders on the "GUI" layer within 20 units along the camera ray count as a hit.
		int mask = 1 << LayerMask.NameToLayer("GUI");
		
		if ( Physics.Raycast(r, 20f, mask ) )
			return true;
		
		return false;
	}
	
	#endregion

	public static T createPoolable<T>(PoolableObject prefab) where T : Component
	{
		return createPoolable<T>(prefab, null, Vector3.zero, Vector3.one);
	}

	public static T createPoolable<T>(PoolableObject prefab, Transform parent) where T : Component
	{
		return createPoolable<T>(prefab, parent, Vector3.zero, Vector3.one);
	}

	public static T createPoolable<T>(PoolableObject prefab, Transform parent, Vector3 localPos, Vector3 localScale) where T : Component
	{
		T obj = ObjectPoolController.Instantiate(prefab.gameObject).GetComponent<T>();
		// Local position and scale are applied only when a parent is given; without a parent the
		// pooled object keeps the state the pool gives it.
		if(parent != null)
		{
			obj.transform.parent = parent;
			obj.transform.localPosition = localPos;
			obj.transform.localScale = localScale;
		}
		return obj;
	}

	public static void clearChildren(Transform t)
	{
		// Counting down keeps each remaining index valid even when a removal detaches the child at
		// once.
		for(int i = t.childCount - 1; i >= 0; i--)
		{
			safeRemove(t.GetChild(i));
		}
	}

	public static void safeRemove(Transform t)
	{
		// Pooled objects go back through ObjectPoolController, and other objects are destroyed
		// with Unity's Destroy.
		if(t.GetComponent<PoolableObject>() != null)
			ObjectPoolController.Destroy(t.gameObject);
		else
			Destroy(t.gameObject);
	}

	public static List<OS_LifeMover> getOpponentMechanic(OS_LifeMover mover, float radius)
	{		
		// An enemy-side mover searches alliesContainer, any other side searches enemyContainer.
		// getAllies searches the mover's own container.
		Transform opponentContainer = (mover.forceSide == OS_LifeMover.FORCE_SIDE.enemy) ? OS_GameController.instance.alliesContainer : OS_GameController.instance.enemyContainer;
		List<OS_LifeMover> lvM = new List<OS_LifeMover>();
		foreach(OS_LifeMover m in opponentContainer.GetComponentsInChildren<OS_LifeMover>())
		{
			// Only active unit-type movers of a mechanic damage type count, and the distance must
			// be strictly less than radius.
			if(m.forceType == OS_LifeMover.FORCE_TYPE.unit)
			{
				if(m.damagable_type == OS_LifeMover.DAMAGABLE_TYPE.ground_mechanic || m.damagable_type == OS_LifeMover.DAMAGABLE_TYPE.air_mechanic)
				{
					if(Vector3.Distance(mover.transform.position, m.transform.position) < radius)
						lvM.Add(m);
				}
			}
		}
		
		return lvM;
	}
	
	public static List<OS_LifeMover> getOpponentBionic(OS_LifeMover mover, float radius)
	{		
		Transform opponentContainer = (mover.forceSide == OS_LifeMover.FORCE_SIDE.enemy) ? OS_GameController.instance.alliesContainer : OS_GameController.instance.enemyContainer;
		List<OS_LifeMover> lvM = new List<OS_LifeMover>();
		foreach(OS_LifeMover m in opponentContainer.GetComponentsInChildren<OS_LifeMover>())
		{
			if(m.forceType == OS_LifeMover.FORCE_TYPE.unit)
			{
				// Same search as getOpponentMechanic, but it keeps the bionic damage types.
				if(m.damagable_type == OS_LifeMover.DAMAGABLE_TYPE.ground_bionic || m.damagable_type == OS_LifeMover.DAMAGABLE_TYPE.air_bionic)
				{
					if(Vector3.Distance(mover.transform.position, m.transform.position) < radius)
						lvM.Add(m);
				}
			}
		}
		
		return lvM;
	}
	
	public static List<OS_LifeMover> getAllies(OS_LifeMover mover, float radius)
	{		
		// An enemy-side mover searches enemyContainer and any other side searches alliesContainer,
		// so a unit mover inside that container matches itself whenever radius is above zero.
		Transform allyContainer = (mover.forceSide == OS_LifeMover.FORCE_SIDE.enemy) ? OS_GameController.instance.enemyContainer : OS_GameController.instance.alliesContainer;
		List<OS_LifeMover> lvM = new List<OS_LifeMover>();
		foreach(OS_LifeMover m in allyContainer.GetComponentsInChildren<OS_LifeMover>())
		{
			if(m.forceType == OS_LifeMover.FORCE_TYPE.unit)
			{
				if(Vector3.Distance(mover.transform.position, m.transform.position) < radius)
					lvM.Add(m);
			}

		}
		
		return lvM;
	}

	public static List<OS_LifeMover> getOpponent(OS_LifeMover mover, float radius)
	{		
		Transform opponentContainer = (mover.forceSide == OS_LifeMover.FORCE_SIDE.enemy) ? OS_GameController.instance.alliesContainer : OS_GameController.instance.enemyContainer;
		List<OS_LifeMover> lvM = new List<OS_LifeMover>();
		foreach(OS_LifeMover m in opponentContainer.GetComponentsInChildren<OS_LifeMover>())
		{
			if(m.forceType == OS_LifeMover.FORCE_TYPE.unit)
			{
				// Any active unit on the opposing side counts here, whatever its damage type, when
				// its distance is strictly less than radius.
				if(Vector3.Distance(mover.transform.position, m.transform.position) < radius)
					lvM.Add(m);
			}
		}
		
		return lvM;
	}

	/// <summary>
	/// Checks whether the language code still needs to be set.
	/// </summary>
	/// <returns><c>true</c>, if no language code is stored, <c>false</c> otherwise.</returns>
	public static bool shouldSetLangCode() {
		return string.IsNullOrEmpty(getPreferedLangCode());
	}
	
	public static string getPreferedLangCode() {
		// Returns an empty string while no language has been stored, which is what
		// shouldSetLangCode checks.
		return PlayerPrefs.GetString("GAME_LANG", string.Empty);
	}

	public static void setPreferedLangCode(TextManager.LANG lang) {
		// Stores the enum member name and saves right away.
		PlayerPrefs.SetString("GAME_LANG", lang.ToString());
		PlayerPrefs.Save();
	}
}
