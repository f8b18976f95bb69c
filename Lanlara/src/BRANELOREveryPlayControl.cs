/*
 * Drives the Everyplay gameplay-recording panel: record, share, edit and open buttons, a sliding
 * control panel, a coach popup and a three-way commentary choice (none, audio only, front camera).
 * UI handlers call the Everyplay API, while Everyplay's own events, subscribed in OnEnable and
 * removed in OnDisable, report back and set isRecording, the recording panels and which buttons
 * are enabled. The commentary choice is kept in commentaryMode and applied through FaceCamToggle.
 * Without face-cam permission, FaceCamToggle requests it and leaves the session start to the
 * permission callback. Other scripts can listen to the static OnRecordingStopped event, raised
 * right after a stop request.
 */
using UnityEngine;

public class BRANELOREveryPlayControl : DorroRix.MonoSingletonBase<BRANELOREveryPlayControl> {

    /// <summary>
    /// Set by the FaceCamRecordingPermission callback; FaceCamToggle starts or stops a session
    /// directly only while this is true.
    /// </summary>
    bool faceCamPermissionGranted = false;
    /// <summary>
    /// Pending-start flag: set when FaceCamToggle had to ask for permission so the permission
    /// callback starts the session, and cleared only once a session is seen running.
    /// </summary>
    bool startFaceCamWhenPermissionGranted = false;

    public UIToggle faceCamToggleButton;

    public UIToggle btnRecord;
    public UIButton btnEditVideo;
    public UIButton btnShare;
    public UIButton btnOpenEveryPlay;

    public UIPanel pnlControl;

    public UIPanel pnlRecordingOn;
    public UIPanel pnlRecordingOff;

    /// <summary>
    /// Set true by the RecordingStarted event and false by RecordingStopped, not by the
    /// StartRecording or StopRecording calls themselves; toggleRecording reads it to decide whether
    /// a stop is needed.
    /// </summary>
    public bool isRecording;

    /// <summary>
    /// Persisted count of coach popups shown; showCoach stops showing the popup once this reaches
    /// five.
    /// </summary>
    public BRANELORPersistentInt coachCnt;
    public UIPanel pnlCoach;
    public string sfx_coach_popup;

    public bool hasRecord;

    /// <summary>
    /// Persisted commentary choice, stored as the integer value of COMMENTARY_MODE (0 none, 1 audio
    /// only, 2 front camera).
    /// </summary>
    public BRANELORPersistentInt commentaryMode;
    public UIToggle toggleCommentaryNone;
    public UIToggle toggleCommentaryAudioOnly;
    public UIToggle toggleCommentaryFrontCamera;
    public UIPanel pnlCommentaryOptionList;

    public UILabel currentCommentaryOpionLabel;

    /// <summary>
    /// The values double as the integers kept in commentaryMode and as suffixes of the caption text
    /// keys; e.g. front_camera gives "COMMENTARY_OPTION_2".
    /// </summary>
    public enum COMMENTARY_MODE
    {
        none = 0,
        audio_only = 1,
        front_camera = 2,
    }

    
    enum STATE
    {
        close,
        open,
    }

    /// <summary>
    /// Whether the control panel is slid in (open) or out (close); toggleControlPanel flips it
    /// through setState.
    /// </summary>
    STATE state;

    public static event System.Action OnRecordingStopped;
    public static event System.Action<int> OnShareCompleted;

    // Use this for initialization
    void Start ()
    {
        // The commentary choice is reset to none on every Start, whatever value was persisted.
        commentaryMode.val = 0;
        // Without recording support the record toggle is forced off without a change notification
        // and its button is disabled.
        if (!isRecordingSupported())
        {
            btnRecord.Set(false, false);
            btnRecord.GetComponent<UIButton>().isEnabled = false;
            toggleCommentaryToggle(false);
        }
        // Share and edit stay disabled until a RecordingStopped event reports a finished
        // recording.
        pnlCoach.gameObject.SetActive(false);
        btnShare.isEnabled = false;
        btnEditVideo.isEnabled = false;

        pnlRecordingOn.gameObject.SetActive(false);
        pnlRecordingOff.gameObject.SetActive(true);

        // setState is not called here, so the control panel keeps its scene position until the
        // first toggle.
        state = STATE.close;

        updateRecordBtn();

        // The coach popup is considered two seconds after Start through Unity's name-based Invoke,
        // so the string must match the method name showCoach.
        Invoke("showCoach", 2);    

        updateCommentaryToggle();
        // The commentary toggles start disabled and the option list hidden; checkCommentaryOption
        // below re-enables the toggles when the device supports recording plus face-cam video and
        // audio.
        toggleCommentaryToggle(false);

        toggleCommentaryOption(false);

        print("current commentary mode is:" + this.ToString());


        // Places the face-cam preview in the bottom-right corner with retina scaling and a border
        // width of 2.
        Everyplay.FaceCamSetPreviewOrigin(Everyplay.FaceCamPreviewOrigin.BottomRight);
        Everyplay.FaceCamSetPreviewScaleRetina(true);
        Everyplay.FaceCamSetPreviewBorderWidth(2);
        Everyplay.FaceCamSetPreviewOrigin(Everyplay.FaceCamPreviewOrigin.BottomRight);
        Everyplay.FaceCamSetPreviewScaleRetina(true);
        Everyplay.FaceCamSetPreviewBorderWidth(2);

        checkCommentaryOption();

    }

    /// <summary>
    /// Enables the three commentary buttons only when Everyplay recording, face-cam video and
    /// face-cam audio are all supported; otherwise disables them.
    /// </summary>
    void checkCommentaryOption()
    {
        if (Everyplay.IsRecordingSupported() && 
            Everyplay.FaceCamIsVideoRecordingSupported() &&
            Everyplay.FaceCamIsAudioRecordingSupported())
        {
            toggleCommentaryToggle(true);
        }
        else
        {
            toggleCommentaryToggle(false);
        }
    }

    /// <summary>
    /// Checks exactly the toggle that matches commentaryMode and sets the caption from the text key
    /// "COMMENTARY_OPTION_" plus the mode number. The second argument false sets the toggles
    /// without firing their change callbacks, so the setCommentary handlers are not re-entered.
    /// </summary>
    void updateCommentaryToggle()
    {
        toggleCommentaryNone.Set(commentaryMode.val == 0,false);
        toggleCommentaryAudioOnly.Set(commentaryMode.val == 1,false);
        toggleCommentaryFrontCamera.Set(commentaryMode.val == 2, false);
        currentCommentaryOpionLabel.text = TextManager.GetText("COMMENTARY_OPTION_" + commentaryMode.val);
    }

    /// <summary>
    /// Enables or disables the three commentary buttons without changing which one is checked.
    /// </summary>
    void toggleCommentaryToggle(bool enabled)
    {
        toggleCommentaryNone.GetComponent<UIButton>().isEnabled = enabled;
        toggleCommentaryAudioOnly.GetComponent<UIButton>().isEnabled = enabled;
        toggleCommentaryFrontCamera.GetComponent<UIButton>().isEnabled = enabled;
    }

    /// <summary>
    /// The popup shows only when the player has no share history, fewer than five popups have been
    /// shown and a 30% random roll passes. For example, with coachCnt at 4 one more popup can
    /// appear, after which coachCnt is 5 and the popup stays hidden from then on.
    /// </summary>
    void showCoach()
    {
        if (!(BRANELORServerRewardRequestManager.instance.hasShareHistory()) && coachCnt.val < 5 && Random.value < 0.3)
        {
            coachCnt.val++;
            pnlCoach.gameObject.SetActive(true);
            // The popup starts at half size and bounces to full size over 0.8 seconds.
            pnlCoach.transform.localScale = Vector3.one * 0.5f;
            Holoville.HOTween.HOTween.To(pnlCoach.transform, 0.8f, new Holoville.HOTween.TweenParms().Prop("localScale", Vector3.one).Ease(Holoville.HOTween.EaseType.EaseOutBounce));

            AudioController.Play(sfx_coach_popup);
        }
        else
        {
            pnlCoach.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// The label follows isRecording: "Stop Recording" while recording, otherwise "Start
    /// Recording", each looked up through TextManager.
    /// </summary>
    void updateRecordBtn()
    {
        if (isRecording)
            btnRecord.GetComponentInChildren<UILabel>().text = TextManager.GetText("Stop Recording");
        else
            btnRecord.GetComponentInChildren<UILabel>().text = TextManager.GetText("Start Recording");
    }

    /// <summary>
    /// Everyplay's permission callback. While a start is pending, it re-enables the commentary
    /// buttons, selects audio-only mode when commentaryMode is 1 and starts a session. If no
    /// session is running afterward, the pending flag stays set, so a later callback tries again.
    /// </summary>
    void FaceCamRecordingPermission(bool granted)
    {
        faceCamPermissionGranted = granted;
        if (startFaceCamWhenPermissionGranted) // auto start when permission has been granted
        {
            toggleCommentaryToggle(true);
            updateCommentaryToggle();
            Everyplay.FaceCamSetAudioOnly(commentaryMode.val == (int)COMMENTARY_MODE.audio_only);
            Everyplay.FaceCamStartSession();
            if (Everyplay.FaceCamIsSessionRunning())
            {
                startFaceCamWhenPermissionGranted = false;
            }
        }
    }

    // Register delegates
    void OnEnable()
    {
        // These subscriptions are paired with the removals in OnDisable, so a disabled panel gets
        // no Everyplay events and the static events hold no reference to it afterward.
        Everyplay.RecordingStarted += RecordingStarted;
        Everyplay.RecordingStopped += RecordingStopped;
        Everyplay.ReadyForRecording += ReadyForRecording;
        Everyplay.FaceCamRecordingPermission += FaceCamRecordingPermission;
    }

    //It's platform depends 
    bool isFacecamSupported()
    {
        // Returns false, so the face-cam branches in RecordingStarted and RecordingStopped are
        // skipped and ReadyForRecording disables the commentary buttons even when recording is
        // ready.
        return false;
    }

    // Unregister delegates
    void OnDisable()
    {
        Everyplay.RecordingStarted -= RecordingStarted;
        Everyplay.RecordingStopped -= RecordingStopped;
        Everyplay.ReadyForRecording -= ReadyForRecording;
        Everyplay.FaceCamRecordingPermission -= FaceCamRecordingPermission;
    }

    public bool isRecordingSupported()
    {
        return Everyplay.IsRecordingSupported();
    }

    public void openEveryPlayShow()
    {
        Everyplay.Show();
    }

    public void editVideo()
    {
        Everyplay.PlayLastRecording();
    }

    /// <summary>
    /// Tags the current recording with level name, score and commander, then opens Everyplay's
    /// sharing modal; in the tutorial fixed values replace the level, achievement and player-data
    /// lookups.
    /// </summary>
    public void shareVideo()
    {

        if (OS_GameUtil.isTutorial())
        {
            Everyplay.SetMetadata("level_name", "Tutorial");
            Everyplay.SetMetadata("score", 0);
            Everyplay.SetMetadata("commander", "Murdoch");
        }
        else
        {
            Everyplay.SetMetadata("level_name", OS_LevelResourceManager.instance.getActiveLevelName());
            Everyplay.SetMetadata("score", (int)OS_GameAchievementManager.instance.getScore());
            Everyplay.SetMetadata("commander", OS_PlayerData.instance.getPrimaryCommanderDB().CommanderName);
        }

        // Open the sharing modal for current video
        Everyplay.ShowSharingModal();
    }

    /// <summary>
    /// NGUI toggle handler; UIToggle.current refers to the toggle whose change is being reported. A
    /// checked toggle always starts recording, while an unchecked one stops only if a
    /// RecordingStarted event has already set isRecording.
    /// </summary>
    public void toggleRecording()
    {
        if (UIToggle.current.value)
        {
            StartRecording();
        }
        else if (isRecording)
        {
            StopRecording();
        }
    }

    public void handleAutoRecord()
    {
        
    }

    

    // Handler for the recording button
    public void StartRecording()
    {
        // Start recording gameplay
        if (btnRecord != null)
            btnRecord.GetComponentInChildren<UILabel>().text = TextManager.GetText("Stop Recording");
        print("Everyplay.StartRecording()");
        Everyplay.StartRecording();
 
    }

    /// <summary>
    /// The label switches at once, but isRecording and the panels change only when Everyplay raises
    /// RecordingStopped; OnRecordingStopped subscribers are notified right after the stop request.
    /// </summary>
    public void StopRecording()
    {
        // Stop recording gameplay
        if (btnRecord != null)
            btnRecord.GetComponentInChildren<UILabel>().text = TextManager.GetText("Start Recording");
        print("Everyplay.StopRecording()");
        Everyplay.StopRecording();

        hasRecord = true;

        if (OnRecordingStopped != null)
            OnRecordingStopped();
    }

    /// <summary>
    /// Each of the three commentary handlers acts only when its toggle becomes checked, so the
    /// callback from a toggle being unchecked is ignored; it stores the mode, then passes it to
    /// FaceCamToggle.
    /// </summary>
    public void setCommentaryNone()
    {
        if (UIToggle.current.value)
        {
            commentaryMode.val = (int)COMMENTARY_MODE.none;
            FaceCamToggle(false, COMMENTARY_MODE.none);
        }
    }

    public void setCommentaryAudioOnly()
    {
        if (UIToggle.current.value)
        {
            commentaryMode.val = (int)COMMENTARY_MODE.audio_only;
            FaceCamToggle(true, COMMENTARY_MODE.audio_only);
        }

    }

    public void setCommentaryFrontCamera()
    {
        if (UIToggle.current.value)
        {
            commentaryMode.val = (int)COMMENTARY_MODE.front_camera;
            FaceCamToggle(true, COMMENTARY_MODE.front_camera);
        }

    }

    /// <summary>
    /// With permission, on selects audio-only or camera mode and starts a session if none is
    /// running, and off stops a running session. Without permission, on requests permission and
    /// marks the start as pending for FaceCamRecordingPermission, while off does nothing. In every
    /// case the toggles are then refreshed from commentaryMode.
    /// </summary>
    public void FaceCamToggle(bool on, COMMENTARY_MODE mode)
    {
        print(" = ========FaceCamToggle");
        if (faceCamPermissionGranted)
        {
            if (on)
            {
                if (mode == COMMENTARY_MODE.audio_only)
                {
                    print("Everyplay.FaceCamSetAudioOnly ->1");
                    Everyplay.FaceCamSetAudioOnly(true);
                }
                else if (mode == COMMENTARY_MODE.front_camera)
                {
                    print("Everyplay.FaceCamSetAudioOnly ->0");
                    Everyplay.FaceCamSetAudioOnly(false);
                }
                if (!Everyplay.FaceCamIsSessionRunning())
                {
                    Everyplay.FaceCamStartSession();
                }
            }
            else if (Everyplay.FaceCamIsSessionRunning())
            {
                Everyplay.FaceCamStopSession();
            }
        }
        else if (on)
        {
            print("FaceCamRequestRecordingPermission");
            Everyplay.FaceCamRequestRecordingPermission();
            startFaceCamWhenPermissionGranted = true;
        }
        updateCommentaryToggle();
    }

    // Okay to start recording
    private void ReadyForRecording(bool enabled)
    {
        print("ReadyForRecording:" + enabled);
        // The record button follows Everyplay's readiness; the commentary buttons are enabled only
        // when recording is ready and face-cam is supported.
        btnRecord.GetComponent<UIButton>().isEnabled = enabled;
        if (enabled)
        {
            toggleCommentaryToggle(isFacecamSupported());
            if (isFacecamSupported())
            {
                updateCommentaryToggle();
            }
        }
        else
        {
            toggleCommentaryToggle(false);
        }

        updateRecordBtn();
    }

    private void RecordingStarted()
    {
        print("RecordingStarted");
        isRecording = true;
        // While recording, share and edit are disabled. The record toggle is set on without a
        // notification, so this sync does not call toggleRecording again.
        btnEditVideo.isEnabled = false;
        btnShare.isEnabled = false;
        if (isFacecamSupported())
        {
            toggleCommentaryToggle(false);
        }
        pnlRecordingOn.gameObject.SetActive(true);
        pnlRecordingOff.gameObject.SetActive(false);
        btnRecord.Set(true,false);
        updateRecordBtn();
    }

    private void RecordingStopped()
    {
        print("RecordingStopped");
        isRecording = false;
        // A finished recording enables share and edit, and the commentary buttons are re-enabled
        // whether or not face-cam is supported.
        btnShare.isEnabled = true;
        btnEditVideo.isEnabled = true;
        if (isFacecamSupported())
        {
            if (Everyplay.FaceCamIsSessionRunning())
                Everyplay.FaceCamStopSession();
        }
        toggleCommentaryToggle(true);

        pnlRecordingOn.gameObject.SetActive(false);
        pnlRecordingOff.gameObject.SetActive(true);
        btnRecord.Set(false, false);
        updateRecordBtn();
    }
    
    #region Control Panel

    /// <summary>
    /// Both directions hide the commentary option list first; opening the panel also hides the
    /// coach popup.
    /// </summary>
    public void toggleControlPanel()
    {
        if (state == STATE.close)
        {
            toggleCommentaryOption(false);
            setState(STATE.open);
            pnlCoach.gameObject.SetActive(false);
        }
        else if (state == STATE.open)
        {
            toggleCommentaryOption(false);
            setState(STATE.close);
        }
    }

    /// <summary>
    /// Opening activates the panel and bounces it to local position zero; closing bounces it to y
    /// 1600 but leaves it active. Both tweens take 0.5 seconds and use time-scale-independent
    /// updates, so they still run while Time.timeScale is 0.
    /// </summary>
    void setState(STATE _state)
    {
        state = _state;

        if (state == STATE.open)
        {
            pnlControl.gameObject.SetActive(true);
            Holoville.HOTween.HOTween.To(pnlControl.transform, 0.5f,
                new Holoville.HOTween.TweenParms().Prop("localPosition", Vector3.zero).
                Ease(Holoville.HOTween.EaseType.EaseOutBounce).
                UpdateType(Holoville.HOTween.UpdateType.TimeScaleIndependentUpdate));
        }
        else if (state == STATE.close)
        {
            Holoville.HOTween.HOTween.To(pnlControl.transform, 0.5f,
            new Holoville.HOTween.TweenParms().Prop("localPosition", new Vector3(0,1600,0)).
            Ease(Holoville.HOTween.EaseType.EaseOutBounce).
            UpdateType(Holoville.HOTween.UpdateType.TimeScaleIndependentUpdate));
        }
    }

    public void toggleCommentary()
    {
        toggleCommentaryOption();
    }

    void toggleCommentaryOption(bool show)
    {
        if (show)
        {
            pnlCommentaryOptionList.gameObject.SetActive(true);
        }
        else
        {
            pnlCommentaryOptionList.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Flips the option list based on activeInHierarchy, so when a parent is inactive the list
    /// counts as hidden and the call shows it.
    /// </summary>
    void toggleCommentaryOption()
    {
        if (pnlCommentaryOptionList.gameObject.activeInHierarchy)
        {
            toggleCommentaryOption(false);
        }
        else
        {
            toggleCommentaryOption(true);
        }
    }

    #endregion
}
