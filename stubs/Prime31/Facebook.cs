// Stand-in for Prime31's Facebook plug-ins, a sign-in service: no network. A login opens a session
// with the permissions asked for, reauthorizing adds the publish ones, each raising its event on a
// later frame; postImage sends nothing anywhere, logs the post and answers with no error. Only a
// test's own call makes it refuse logins and posts.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public enum FacebookSessionDefaultAudience { Everyone }

public static class FacebookManager
{
	public static event Action<string> loginFailedEvent;
	public static event Action<string> reauthorizationFailedEvent;
	public static event Action<object> graphRequestCompletedEvent;
	public static event Action reauthorizationSucceededEvent;
	public static event Action sessionOpenedEvent;

	internal static void LoginFailed(string error) { if (loginFailedEvent != null) loginFailedEvent(error); }
	internal static void SessionOpened() { if (sessionOpenedEvent != null) sessionOpenedEvent(); }
	internal static void Reauthorized() { if (reauthorizationSucceededEvent != null) reauthorizationSucceededEvent(); }
	internal static void ReauthorizationFailed(string error) { if (reauthorizationFailedEvent != null) reauthorizationFailedEvent(error); }
}

public static class FacebookBinding
{
	static List<string> session;
	internal static bool refused;

	// For a test's own call only: later logins and posts are refused.
	public static void SetRefusedForTest(bool value) { refused = value; }

	public static void init() { }
	public static bool isSessionValid() { return session != null; }
	public static List<string> getSessionPermissions() { return new List<string>(session ?? new List<string>()); }

	public static void loginWithReadPermissions(string[] permissions)
	{
		Engine.Later(() =>
		{
			if (refused) { FacebookManager.LoginFailed("login refused"); return; }
			session = new List<string>(permissions);
			FacebookManager.SessionOpened();
		});
	}

	public static void reauthorizeWithPublishPermissions(string[] permissions, FacebookSessionDefaultAudience audience)
	{
		Engine.Later(() =>
		{
			if (session == null) { FacebookManager.ReauthorizationFailed("no open session"); return; }
			session.AddRange(permissions);
			FacebookManager.Reauthorized();
		});
	}
}

public static class FacebookAndroid
{
	public static void init(bool printDebugLogs) { }
	public static List<string> getSessionPermissions() { return FacebookBinding.getSessionPermissions(); }
	public static void loginWithReadPermissions(string[] permissions) { FacebookBinding.loginWithReadPermissions(permissions); }
	public static void reauthorizeWithPublishPermissions(string[] permissions, FacebookSessionDefaultAudience audience)
	{
		FacebookBinding.reauthorizeWithPublishPermissions(permissions, audience);
	}
}

public class Facebook
{
	public static Facebook instance { get; } = new Facebook();

	public void postImage(byte[] image, string message, Action<string, object> completionHandler)
	{
		Debug.Log("Facebook post (not sent): " + image.Length + " bytes, \"" + message + "\"");
		string error = FacebookBinding.refused ? "post refused" : null;
		Engine.Later(() => completionHandler(error, null));
	}
}

namespace Prime31
{
	public static class Utils
	{
		public static void logObject(object obj)
		{
			if (obj is IEnumerable items && !(obj is string))
			{
				var parts = new List<string>();
				foreach (object item in items) parts.Add("" + item);
				Debug.Log("[" + string.Join(", ", parts) + "]");
			}
			else Debug.Log(obj == null ? "null" : obj.ToString());
		}
	}
}
