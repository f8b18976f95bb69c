/*
 * Base game controller. Start copies leaderboard entries into hashtable milestones, creates the
 * score holder and finds the GUI camera, and later methods rely on all three. isHitGUI tests
 * screen points against GUI colliders, doPauseMenu runs the pause popup and switches scenes, and
 * getRankingPositionEstimmation places the current score among the milestones. Subclasses
 * overriding Start must call the base so these fields exist.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DorroRix;

public class DorroRixController : MonoBehaviour
{
    #region common properties
    public PauseMenuPopup pauseMenuPopup;
    public BRANELORIntNumber __score;

    protected Camera GUIcamera = null;
    private int guiLayerMask = 0;

    public System.Collections.ArrayList rankingMilestones
    {
        get;
        set;
    }

    #endregion

    #region unity methods
    public virtual void Start()
    {
        rankingMilestones = new System.Collections.ArrayList();

        setupRankingMilestones();

        __score = new BRANELORIntNumber();

        // Throws if no object carries the TAG_GUI_CAMERA tag, because GetComponent is then called
        // on a null result.
        GUIcamera = GameObject.FindGameObjectWithTag("TAG_GUI_CAMERA").GetComponent<Camera>();

        // One bit per layer: if GUI were layer 8 the mask would be 256, limiting raycasts to that
        // layer.
        guiLayerMask = 1 << LayerMask.NameToLayer("GUI");
    }
    #endregion

    #region logic methods

    protected bool isHitGUI(Vector2 pos)
    {
        if (GUIcamera != null)
        {
            Ray r = GUIcamera.ScreenPointToRay(pos);
            RaycastHit raycastHit;
            // The ray has infinite range and uses the GUI mask, so only GUI colliders count and
            // other scene objects never block or register a hit.
            bool isHit = Physics.Raycast(r.origin, r.direction, out raycastHit, Mathf.Infinity, guiLayerMask);
            if (isHit == true)
            {
                return true;
            }
        }
        return false;
    }

    IEnumerator doPauseMenu()
    {
        pauseMenuPopup.gameObject.SetActive(true);
        yield return StartCoroutine(pauseMenuPopup.doPopup());
        pauseMenuPopup.gameObject.SetActive(false);

        // Any result other than quit or retry just closes the popup and returns to play.
        if (pauseMenuPopup.retVal == PauseMenuPopup.POPUP_RESULT.quit_game)
        {
            LoadSceneManager.LoadLevel("home");
        }
        else if (pauseMenuPopup.retVal == PauseMenuPopup.POPUP_RESULT.retry_game)
        {
            LoadSceneManager.LoadLevel("level_01");
        }
    }

    void setupRankingMilestones()
    {
        if (BRANELORLeaderboard.instance.rankings.Count == 0)
        {
            return;
        }

        // A single entry is skipped as well, which matches the estimate's need for at least two
        // milestones.
        if (BRANELORLeaderboard.instance.rankings.Count > 1)
        {
            // Walks rankings backwards, so the last milestone added is rankings entry 0.
            for (int i = BRANELORLeaderboard.instance.rankings.Count - 1; i >= 0; i--)
            {
                BRANELORSocialUser user = BRANELORLeaderboard.instance.getUser(i);
                string id = user.id;
                int score = user.score;
                string name = user.name;
                string profile_url = user.profile_url;
                Hashtable newUser = new Hashtable();
                newUser.Add("id", id);
                newUser.Add("score", score);
                newUser.Add("name", name);
                newUser.Add("thumbUrl", profile_url);
                rankingMilestones.Add(newUser);
            }
        }
    }

    public int getScoreTotalEstimation()
    {
        return __score.Hidden();
    }

    public int getRankingPositionEstimmation()
    {
        int scoreTotalEst = getScoreTotalEstimation();

        if (rankingMilestones.Count < 2)
        {
            return -1;
        }
        // Reads milestones from the end. With the test list (500, 1000, 3000, 5000, 10000), a
        // score of 4000 fails against 10000 and 5000, passes 3000 at i = 2 and returns 3. A score
        // of 100 passes none and returns 6.
        for (int i = 0; i < rankingMilestones.Count; i++)
        {
            int rankingScore = (int)(rankingMilestones[rankingMilestones.Count - 1 - i] as Hashtable)["score"];
            if (scoreTotalEst > rankingScore)
            {
                return i + 1;
            }
        }

        return rankingMilestones.Count + 1;
    }

    private void loadTestRankingMilestones()
    {
        // Fills the milestones with five fixed scores in ascending order, usable in place of
        // leaderboard data.
        UnityEngine.MonoBehaviour.print("loadTestRankingMilestones");
        Hashtable tempUser = new Hashtable();
        tempUser.Add("score", 500);
        tempUser.Add("name", "tester_5");
        tempUser.Add("thumbUrl", "http://profiles.example/thumb/user5_110x110_c.jpg");
        tempUser.Add("id", "10000000000000005");
        rankingMilestones.Add(tempUser);

        tempUser = new Hashtable();
        tempUser.Add("score", 1000);
        tempUser.Add("name", "tester_4");
        tempUser.Add("thumbUrl", "http://profiles.example/thumb/user4_110x110_c.jpg");
        tempUser.Add("id", "-10000000000000004");
        rankingMilestones.Add(tempUser);

        tempUser = new Hashtable();
        tempUser.Add("score", 3000);
        tempUser.Add("name", "tester_3");
        tempUser.Add("thumbUrl", "http://profiles.example/thumb/user3_110x110_c.jpg");
        tempUser.Add("id", "-10000000000000003");
        rankingMilestones.Add(tempUser);

        tempUser = new Hashtable();
        tempUser.Add("score", 5000);
        tempUser.Add("name", "tester_2");
        tempUser.Add("thumbUrl", "http://profiles.example/thumb/user3_110x110_c.jpg");
        tempUser.Add("id", "-10000000000000002");
        rankingMilestones.Add(tempUser);

        tempUser = new Hashtable();
        tempUser.Add("score", 10000);
        tempUser.Add("name", "tester_1");
        tempUser.Add("thumbUrl", "http://profiles.example/thumb/user1_110x110_c.jpg");
        tempUser.Add("id", "-10000000000000001");
        rankingMilestones.Add(tempUser);
    }
    #endregion
}
