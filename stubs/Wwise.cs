// Stand-in for the Wwise sound engine's Unity integration (AkSoundEngine, AK.Wwise.Event,
// AkCallbackType). Not a sound engine: it plays nothing and keeps the events posted, the switches
// set and the RTPC values given, so the host can read them; the host fires music callbacks.
using System.Collections.Generic;
using UnityEngine;

public enum AkCallbackType
{
    AK_MusicSyncExit = 0x800
}

public class AkCallbackInfo { }

public static class AkCallbackManager
{
    public delegate void EventCallback(object in_cookie, AkCallbackType in_type, AkCallbackInfo in_info);
}

public static class AkSoundEngine
{
    public static readonly List<(string name, GameObject target)> Posted = new List<(string, GameObject)>();
    public static readonly Dictionary<string, string> Switches = new Dictionary<string, string>();
    public static readonly Dictionary<string, float> RTPCs = new Dictionary<string, float>();
    static readonly List<(uint flags, AkCallbackManager.EventCallback callback, object cookie)> callbacks = new List<(uint, AkCallbackManager.EventCallback, object)>();
    static uint playingId;

    public static uint PostEvent(string name, GameObject target)
    {
        Posted.Add((name, target));
        return ++playingId;
    }
    public static uint PostEvent(string name, GameObject target, uint flags, AkCallbackManager.EventCallback callback, object cookie)
    {
        if (callback != null) callbacks.Add((flags, callback, cookie));
        return PostEvent(name, target);
    }
    public static void SetSwitch(string group, string state, GameObject target) => Switches[group] = state;
    public static void SetRTPCValue(string name, float value) => RTPCs[name] = value;

    /// <summary>The host's part: a music position reached, heard by every callback that asked for it.</summary>
    public static void FireCallbacks(AkCallbackType type)
    {
        foreach (var c in callbacks.ToArray())
            if ((c.flags & (uint)type) != 0) c.callback(c.cookie, type, new AkCallbackInfo());
    }
    public static void Reset() { Posted.Clear(); Switches.Clear(); RTPCs.Clear(); callbacks.Clear(); }
    public static bool WasPosted(string name) => Posted.Exists(p => p.name == name);
}

namespace AK.Wwise
{
    [System.Serializable]
    public class Event
    {
        public string Name;
        public Event() { }
        public Event(string name) { Name = name; }
        public uint Post(GameObject gameObject) => AkSoundEngine.PostEvent(Name, gameObject);
        public uint Post(GameObject gameObject, uint flags, AkCallbackManager.EventCallback callback, object cookie = null) => AkSoundEngine.PostEvent(Name, gameObject, flags, callback, cookie);
    }
}
