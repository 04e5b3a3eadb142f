using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Debug messages over the game (WWTester draws them): each key keeps its latest message until
/// ClearTime seconds pass without a new one; drawn top-down from startY, IntervalSize apart, while
/// IsActive.
/// </summary>
public static class ShowMessage
{
    public static bool IsActive;
    public static float IntervalSize;
    public static float ClearTime;
    public static GUIStyle style;
    public static Rect rect;

    private class Message
    {
        public string Key;
        public string Text;
        public float LeftTime;
    }

    private static readonly List<Message> messages = new List<Message>();

    public static void Add(string key, string message)
    {
        Message m = messages.Find(x => x.Key == key);
        if (m == null)
        {
            m = new Message { Key = key };
            messages.Add(m);
        }
        m.Text = message;
        m.LeftTime = ClearTime;
    }

    public static void Update()
    {
        foreach (Message m in messages)
        {
            m.LeftTime -= Time.deltaTime;
        }
        messages.RemoveAll(m => m.LeftTime <= 0f);
    }

    public static void OnGUI(float startY)
    {
        if (!IsActive) return;
        Rect r = rect;
        for (int i = 0; i < messages.Count; i++)
        {
            r.y = startY + i * IntervalSize;
            GUI.Label(r, messages[i].Key + " : " + messages[i].Text, style);
        }
    }
}
