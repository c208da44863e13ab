/*
 * Queues a log message as an outbox mail when both the recipient and server settings are set. The
 * message is wrapped in an information-level log entry, rendered into plain and HTML bodies, and
 * saved through the session. The mailer thread is then told that the outbox changed.
 */
using System;

using BelveNo.BusinessEntities;
using LogEntry = BelveNo.BusinessEntities.LogEntry;
using BelveNo.DataContracts;
using BelveNo.Business.WorkerThreads;

internal sealed partial class MailNotifier : ServiceBase
{
	public void QueueLogMail(string message, string module)
	{
		string toAddresses = new StringSettingReader(this.GetContext()).ReadStringSetting(StringLookup.Get(-2013745896), StringLookup.Get(-2013743382), true);
		string smtpServer = new StringSettingReader(this.GetContext()).ReadStringSetting(StringLookup.Get(-2013745896), StringLookup.Get(-2013743611), true);
		// If either value is null or empty, the message is dropped: nothing is saved and the
		// mailer thread is not signalled.
		if (!string.IsNullOrEmpty(toAddresses)
			&& !string.IsNullOrEmpty(smtpServer))
		{
			LogEntry logEntry = new LogEntry();
			logEntry.LogSeverity = LogSeverity.Information;
			logEntry.LogTime = DateTime.Now;
			logEntry.Module = module;
			logEntry.Message = message + StringLookup.Get(-2013744710);

			MailOutbox mail = new MailOutbox();
			mail.MailType = MailType.LogEntry;
			mail.ToAddresses = toAddresses;
			mail.Subject = StringLookup.Get(-2013744676);
			mail.Body = LogMailer.BuildMailBody(logEntry, StringLookup.Get(-2013744652), false);
			mail.HtmlBody = LogMailer.BuildMailBody(logEntry, StringLookup.Get(-2013744890), true);
			mail.MailCreatedTime = DateTime.Now;

			this.GetSession().Save(mail);
			MailerThread.OutboxHasChanged();
		}
	}
}
