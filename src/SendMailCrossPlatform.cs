/*
 * Builds a mailto link with a URL-escaped subject and body and opens it with the platform's mail
 * handler.
 */
using System;
using UnityEngine;

public class SendMailCrossPlatform
{
	public static void SendEmail(string email, string subject, string body)
	{
		subject = MyEscapeURL(subject);
		body = MyEscapeURL(body);
		Application.OpenURL("mailto:" + email + "?subject=" + subject + "&body=" + body);
	}

	public static string MyEscapeURL(string url)
	{
		return WWW.EscapeURL(url).Replace("+", "%20");
	}
}
