/*
 * Saves each attachment of a MAPI message into a folder, then rewrites the file at str with a
 * header block in front of its existing content. Attachment names are gathered into the ref string
 * strAttachmentParsed while saving. The header is built in the ref string bdy from the delivery
 * date, sender, recipients, subject and that name list. Each attachment and each header field has
 * its own try block, so a failure is logged through LogDll and the rest continues.
 */
using System;
using System.Data;
using System.Text;
using Aspose.Email.Mapi;
using Aspose.Email;
using System.IO;
using DateTime = System.DateTime;
using Lookups;
namespace MacMBoxExport;

public partial class MailboxExporter
{
	/// <summary>
	/// Returns 1 whenever it finishes; errors from reading or writing the file at str are not
	/// caught here. bdy is reset, while strAttachmentParsed keeps any text the caller passed in and
	/// grows from it.
	/// </summary>
	public int SaveAttachmentsAndBody(string strAttPath, MapiMessage mapiMessage, ref string strAttachmentParsed, MailMessage mailMessage, string str, ref string bdy)
	{
		byte[] array;
		foreach (MapiAttachment attachment in mapiMessage.Attachments)
		{
			try
			{
				// The first non-null of the three name properties wins, and a lookup string is
				// used when all are null.
				string filename = string.Empty;
				if (attachment.LongFileName != null)
				{
					filename = attachment.LongFileName;
				}
				else if (attachment.DisplayName != null)
				{
					filename = attachment.DisplayName;
				}
				else if (attachment.FileName != null)
				{
					filename = attachment.FileName;
				}
				else
				{
					filename = StringLookup.Get(5967);
				}
				if (filename.Length > 0)
				{
					// The name is listed before character replacement, so the list shows it as
					// stored in the message, and it stays listed even if the later save fails.
					strAttachmentParsed = strAttachmentParsed + filename + StringLookup.Get(5964);
				}
				// Characters not allowed in Windows file names become underscores, so a:b?.txt is
				// saved as a_b_.txt.
				filename = filename.Replace(':', '_');
				filename = filename.Replace('/', '_');
				filename = filename.Replace('\\', '_');
				filename = filename.Replace('*', '_');
				filename = filename.Replace('?', '_');
				filename = filename.Replace('<', '_');
				filename = filename.Replace('>', '_');
				filename = filename.Replace('|', '_');
				filename = filename.Replace('"', '_');
				filename = filename.Replace(':', '_');
				string fullPath = strAttPath + ConstantsDll.SLASH + filename;
				string fullPathBase = fullPath;
				// Each try rebuilds from the unnumbered path: if report.pdf exists, the loop
				// checks report + UNDERSCORE + 1 + .pdf, then 2, and stops at the first free name,
				// so no existing file is overwritten.
				for (int i = 1; File.Exists(fullPath); i++)
				{
					FileInfo fileInfo = new FileInfo(fullPathBase);
					string name = fileInfo.Name;
					string ext = fileInfo.Extension;
					string baseNewName = name.Remove(name.Length - ext.Length, ext.Length);
					fullPath = strAttPath + ConstantsDll.SLASH + baseNewName + ConstantsDll.UNDERSCORE + i + ext;
				}
				attachment.Save(fullPath);
			}
			catch (Exception e)
			{
				// A failed attachment is logged and skipped, and the loop moves on to the next
				// one.
				string sMessageException = string.Format(ConstantsDll.ERROR_FORMAT, e);
				bool flag = LogDll.WriteErrorLog(StringLookup.Get(2729) + sMessageException + StringLookup.Get(18213));
			}
		}
		bdy = StringLookup.Get(18242);
		try
		{
			// Delivery time is preferred; the message date is used only when the delivery time's
			// text is two characters or fewer.
			if (mapiMessage.DeliveryTime.ToString().Length > 2)
			{
				bdy = bdy + StringLookup.Get(18428) + mapiMessage.DeliveryTime.ToString() + StringLookup.Get(18449);
			}
			else if (mailMessage.Date.ToString().Length > 2)
			{
				bdy = bdy + StringLookup.Get(18428) + mailMessage.Date.ToString() + StringLookup.Get(18449);
			}
		}
		catch (Exception e2)
		{
			string sMessageException2 = string.Format(ConstantsDll.ERROR_FORMAT, e2);
			bool flag = LogDll.WriteErrorLog(StringLookup.Get(2729) + sMessageException2 + StringLookup.Get(18470));
		}
		try
		{
			// Each address field is added only when its text is longer than two characters, after
			// two lookup strings are stripped from it. An exception leaves bdy as built so far.
			if (mailMessage.From.ToString().Length > 2)
			{
				string fromItem = mailMessage.From.ToString();
				fromItem = fromItem.Replace(StringLookup.Get(4231), "");
				fromItem = fromItem.Replace(StringLookup.Get(4243), "");
				bdy = bdy + StringLookup.Get(18493) + fromItem + StringLookup.Get(18449);
			}
		}
		catch (Exception e3)
		{
			string sMessageException3 = string.Format(ConstantsDll.ERROR_FORMAT, e3);
			bool flag = LogDll.WriteErrorLog(StringLookup.Get(2729) + sMessageException3 + StringLookup.Get(18514));
		}
		try
		{
			if (mailMessage.To.ToString().Length > 2)
			{
				string toItem = mailMessage.To.ToString();
				toItem = toItem.Replace(StringLookup.Get(4231), "");
				toItem = toItem.Replace(StringLookup.Get(4243), "");
				bdy = bdy + StringLookup.Get(18537) + toItem + StringLookup.Get(18449);
			}
		}
		catch (Exception e4)
		{
			string sMessageException4 = string.Format(ConstantsDll.ERROR_FORMAT, e4);
			LogDll.WriteErrorLog(StringLookup.Get(2729) + sMessageException4 + StringLookup.Get(18554));
		}
		try
		{
			if (mailMessage.CC.ToString().Length > 2)
			{
				string ccItem = mailMessage.CC.ToString();
				ccItem = ccItem.Replace(StringLookup.Get(4231), "");
				ccItem = ccItem.Replace(StringLookup.Get(4243), "");
				bdy = bdy + StringLookup.Get(18577) + ccItem + StringLookup.Get(18449);
			}
		}
		catch (Exception e5)
		{
			string sMessageException5 = string.Format(ConstantsDll.ERROR_FORMAT, e5);
			LogDll.WriteErrorLog(StringLookup.Get(2729) + sMessageException5 + StringLookup.Get(18594));
		}
		try
		{
			if (mailMessage.Bcc.ToString().Length > 2)
			{
				string bccItem = mailMessage.Bcc.ToString();
				bccItem = bccItem.Replace(StringLookup.Get(4231), "");
				bccItem = bccItem.Replace(StringLookup.Get(4243), "");
				bdy = bdy + StringLookup.Get(18617) + bccItem + StringLookup.Get(18449);
			}
		}
		catch (Exception e6)
		{
			string sMessageException6 = string.Format(ConstantsDll.ERROR_FORMAT, e6);
			LogDll.WriteErrorLog(StringLookup.Get(2729) + sMessageException6 + StringLookup.Get(18636));
		}
		try
		{
			if (mailMessage.Subject.ToString().Length > 2)
			{
				bdy = bdy + StringLookup.Get(18659) + mailMessage.Subject.ToString() + StringLookup.Get(18449);
			}
		}
		catch (Exception e7)
		{
			string sMessageException7 = string.Format(ConstantsDll.ERROR_FORMAT, e7);
			bool flag = LogDll.WriteErrorLog(StringLookup.Get(2729) + sMessageException7 + StringLookup.Get(18686));
		}
		// The file is read only after the header is complete, so its old content ends up after the
		// header.
		array = File.ReadAllBytes(str);
		if (strAttachmentParsed.Length > 0)
		{
			bdy = bdy + StringLookup.Get(18709) + strAttachmentParsed.ToString() + StringLookup.Get(18449);
		}
		bdy += StringLookup.Get(18742);
		// The bytes are decoded as UTF-8 whatever encoding the file had, and the result replaces
		// the same file.
		bdy += Encoding.UTF8.GetString(array);
		bdy += StringLookup.Get(18747);
		File.WriteAllBytes(str, Encoding.UTF8.GetBytes(bdy));
		return 1;
	}
}
