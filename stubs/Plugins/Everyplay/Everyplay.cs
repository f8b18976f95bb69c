// Stand-in for the Everyplay SDK's Everyplay class: nothing records here (recording and face cam unsupported); calls and metadata are logged.
using System;

public static class Everyplay
{
    public enum FaceCamPreviewOrigin
    {
        BottomRight
    }

    public static event Action<bool> ReadyForRecording;

    public static event Action RecordingStarted;

    public static event Action RecordingStopped;

    public static event Action<bool> FaceCamRecordingPermission;

    public static event Action<int> UploadDidComplete;

    public static bool IsRecordingSupported()
    {
        return false;
    }

    public static void StartRecording()
    {
        Console.WriteLine("[Everyplay] StartRecording(): recording is not supported");
    }

    public static void StopRecording()
    {
        Console.WriteLine("[Everyplay] StopRecording()");
    }

    public static void PlayLastRecording()
    {
        Console.WriteLine("[Everyplay] PlayLastRecording(): no recording");
    }

    public static void Show()
    {
        Console.WriteLine("[Everyplay] Show()");
    }

    public static void ShowSharingModal()
    {
        Console.WriteLine("[Everyplay] ShowSharingModal()");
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
