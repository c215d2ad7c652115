// Stand-in for the LocalNotification plug-in (device local notifications). Our own small stand-in written from
// how the game calls it, not the vendor's code: it sends nothing and reports the request to the host.
using UnityEngine;

public static class LocalNotification
{
	public enum NotificationExecuteMode { ExactAndAllowWhileIdle }

	/// <summary>Schedules notification id to show after delay seconds; here only reported.</summary>
	public static void SendNotification(int id, long delay, string title, string message, Color32 bgColor, bool sound = true,
		bool vibrate = true, bool lights = true, string bigIcon = "", NotificationExecuteMode executeMode = NotificationExecuteMode.ExactAndAllowWhileIdle)
	{
		Host.Report("Notification " + title + ": " + message + " in " + delay + " s");
	}
}
