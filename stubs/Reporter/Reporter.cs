// Stand-in for the log viewer plug-in's Reporter (the plug-in is not available here): it keeps every line logged
// through Debug while it is alive (the last 1000) and, drawn from OnGUIDraw, shows them as labels with
// "Hide Log" and "Clear Log" buttons while `show` is on, or a "Show Log" button while it is off.
using System.Collections.Generic;
using UnityEngine;

public class Reporter : MonoBehaviour
{
    const int MaxLines = 1000;
    public bool show;
    public List<string> logs = new List<string>();

    void Awake() { Debug.Logged += OnLogged; }
    void OnDestroy() { Debug.Logged -= OnLogged; }

    void OnLogged(LogType type, string text)
    {
        logs.Add(type == LogType.Log ? text : type + ": " + text);
        if (logs.Count > MaxLines) logs.RemoveAt(0);
    }

    public void OnGUIDraw()
    {
        if (!show)
        {
            if (GUI.Button(new Rect(10f, 10f, 120f, 40f), "Show Log")) show = true;
            return;
        }
        foreach (var line in logs) GUILayout.Label(line);
        if (GUI.Button(new Rect(10f, 10f, 120f, 40f), "Hide Log")) show = false;
        if (GUI.Button(new Rect(140f, 10f, 120f, 40f), "Clear Log")) logs.Clear();
    }
}
