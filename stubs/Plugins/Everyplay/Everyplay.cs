// Stand-in for the Everyplay SDK's Everyplay class: recording starts and stops one frame after it is asked, the sharing modal uploads the last recording one frame later; face cam is unsupported; calls and metadata are logged.
using System;

public static class Everyplay
{
    public enum FaceCamPreviewOrigin
    {
        BottomRight
    }

    /// <summary>
    /// Never raised in this stub; the SDK raises it when recording becomes possible or impossible.
    /// </summary>
    public static event Action<bool> ReadyForRecording;

    public static event Action RecordingStarted;

    public static event Action RecordingStopped;

    public static event Action<bool> FaceCamRecordingPermission;

    public static event Action<int> UploadDidComplete;

    static bool s_Recording;
    static bool s_HasRecording;
    static int s_LastVideoId;

    /// <summary>
    /// Always true in this stub; the SDK answers for the device it runs on.
    /// </summary>
    public static bool IsRecordingSupported()
    {
        return true;
    }

    public static void StartRecording()
    {
        Console.WriteLine("[Everyplay] StartRecording()");
        s_Recording = true;
        StandInUpdater.NextFrame(() =>
        {
            if (RecordingStarted != null)
                RecordingStarted();
        });
    }

    public static void StopRecording()
    {
        Console.WriteLine("[Everyplay] StopRecording()");
        if (!s_Recording)
            return;
        s_Recording = false;
        s_HasRecording = true;
        StandInUpdater.NextFrame(() =>
        {
            if (RecordingStopped != null)
                RecordingStopped();
        });
    }

    public static void PlayLastRecording()
    {
        Console.WriteLine("[Everyplay] PlayLastRecording()" + (s_HasRecording ? "" : ": no recording"));
    }

    public static void Show()
    {
        Console.WriteLine("[Everyplay] Show()");
    }

    // The player shares the last recording: it is uploaded as a new video.
    public static void ShowSharingModal()
    {
        Console.WriteLine("[Everyplay] ShowSharingModal()" + (s_HasRecording ? "" : ": no recording"));
        if (!s_HasRecording)
            return;
        // No modal appears, unlike in the SDK, where the player chooses whether to share; here the
        // upload simply completes a frame later.
        int videoId = ++s_LastVideoId;
        StandInUpdater.NextFrame(() =>
        {
            Console.WriteLine("[Everyplay] UploadDidComplete(" + videoId + ")");
            if (UploadDidComplete != null)
                UploadDidComplete(videoId);
        });
    }

    public static void SetMetadata(string key, string value)
    {
        Console.WriteLine("[Everyplay] SetMetadata(" + key + ", " + value + ")");
    }

    public static void SetMetadata(string key, int value)
    {
        Console.WriteLine("[Everyplay] SetMetadata(" + key + ", " + value + ")");
    }

    public static bool FaceCamIsVideoRecordingSupported()
    {
        return false;
    }

    public static bool FaceCamIsAudioRecordingSupported()
    {
        return false;
    }

    public static bool FaceCamIsSessionRunning()
    {
        return false;
    }

    /// <summary>
    /// This stub never raises FaceCamRecordingPermission; the SDK raises it with the player's
    /// answer.
    /// </summary>
    public static void FaceCamRequestRecordingPermission()
    {
        Console.WriteLine("[Everyplay] FaceCamRequestRecordingPermission()");
    }

    public static void FaceCamStartSession()
    {
        Console.WriteLine("[Everyplay] FaceCamStartSession(): face cam is not supported");
    }

    public static void FaceCamStopSession()
    {
        Console.WriteLine("[Everyplay] FaceCamStopSession()");
    }

    public static void FaceCamSetAudioOnly(bool audioOnly)
    {
        Console.WriteLine("[Everyplay] FaceCamSetAudioOnly(" + audioOnly + ")");
    }

    public static void FaceCamSetPreviewOrigin(FaceCamPreviewOrigin origin)
    {
        Console.WriteLine("[Everyplay] FaceCamSetPreviewOrigin(" + origin + ")");
    }

    public static void FaceCamSetPreviewScaleRetina(bool scaleRetina)
    {
        Console.WriteLine("[Everyplay] FaceCamSetPreviewScaleRetina(" + scaleRetina + ")");
    }

    public static void FaceCamSetPreviewBorderWidth(int width)
    {
        Console.WriteLine("[Everyplay] FaceCamSetPreviewBorderWidth(" + width + ")");
    }
}
