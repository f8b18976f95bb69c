// Stand-in for iTween's iTweenEvent: a component holding one tween's settings, played and stopped on demand.
using UnityEngine;

public class iTweenEvent : MonoBehaviour
{
    private static int nextId;

    /// <summary>The iTween call to make: MoveTo, MoveFrom, MoveBy, ScaleTo or ScaleFrom.</summary>
    public string type = "MoveBy";
    /// <summary>The position, offset or scale handed to that call.</summary>
    public Vector3 amount;
    public float time = 1f;
    public string easeType = "linear";
    public string loopType = "none";
    public bool isLocal;

    private string playingName;

    public void Play()
    {
        Stop();
        playingName = "iTweenEvent" + (++nextId);
        string key = type == "MoveBy" ? "amount" : type.StartsWith("Scale") ? "scale" : "position";
        System.Collections.Hashtable args = iTween.Hash(key, amount, "time", time, "easetype", easeType,
            "looptype", loopType, "islocal", isLocal, "name", playingName);
        switch (type)
        {
            case "MoveTo": iTween.MoveTo(gameObject, args); break;
            case "MoveFrom": iTween.MoveFrom(gameObject, args); break;
            case "ScaleTo": iTween.ScaleTo(gameObject, args); break;
            case "ScaleFrom": iTween.ScaleFrom(gameObject, args); break;
            default: iTween.MoveBy(gameObject, args); break;
        }
    }

    public void Stop()
    {
        if (playingName != null)
            iTween.StopWhere(gameObject, playingName);
        playingName = null;
    }
}
