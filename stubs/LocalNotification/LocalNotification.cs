// Stand-in for the device's local-notification plug-in: nothing reaches a notification centre; it keeps
// the notifications the game has scheduled (the start program lists them) until they are cancelled.
using System.Collections.Generic;

public static class LocalNotification
{
    public sealed class Entry
    {
        public int Id;
        public string Title;
        public string Message;
        public int DelaySeconds;

        public override string ToString()
        {
            return "#" + Id + " in " + DelaySeconds + " s: " + Title + " / " + Message.Replace("\n", " ");
        }
    }

    /// <summary>What the device would show later, oldest first.</summary>
    public static readonly List<Entry> Scheduled = new List<Entry>();

    /// <summary>Shows the notification delaySeconds from now; one of the same id is replaced.</summary>
    public static void Schedule(int id, string title, string message, int delaySeconds)
    {
        Scheduled.RemoveAll(e => e.Id == id);
        Scheduled.Add(new Entry { Id = id, Title = title, Message = message, DelaySeconds = delaySeconds });
    }

    public static void CancelAll()
    {
        Scheduled.Clear();
    }
}
