using System;
using System.Net.Mail;
using UnityEngine;

/// <summary>
/// Mails feedback through System.Net.Mail. The SMTP server is FEEDBACK_SMTP_HOST:FEEDBACK_SMTP_PORT (by default
/// this machine, 127.0.0.1:25) and the mail goes from and to FEEDBACK_MAIL_TO (by default feedback@localhost).
/// </summary>
public static class mono_gmail
{
	static string Setting(string name, string fallback)
	{
		string v = Environment.GetEnvironmentVariable(name);
		return string.IsNullOrEmpty(v) ? fallback : v;
	}

	/// <summary>
	/// Sends in the background, so the form carries on at once; the outcome is only logged.
	/// </summary>
	public static void FlambergeFeedback(string name, string message, string subject)
	{
		string address = Setting("FEEDBACK_MAIL_TO", "feedback@localhost");
		MailMessage mail = new MailMessage(address, address, subject, "From: " + name + "\n\n" + message);
		SmtpClient smtp = new SmtpClient(Setting("FEEDBACK_SMTP_HOST", "127.0.0.1"), int.Parse(Setting("FEEDBACK_SMTP_PORT", "25")));
		smtp.SendMailAsync(mail).ContinueWith(t =>
		{
			if (t.IsFaulted)
				Debug.LogError("Feedback mail failed: " + t.Exception.GetBaseException().Message);
			else
				Debug.Log("Feedback mail sent.");
			mail.Dispose();
			smtp.Dispose();
		});
	}
}
