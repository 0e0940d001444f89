/*
 * Sorts MAPI attachments into inline or not by the message's body format, appends address records
 * to a text file, and builds an image tag. IsInlineAttachment only reads attachment properties.
 * Both address writers create the file with a leading blank line when it is missing, then append
 * one quote-separated line per address. writeEmailAddrFromBody tries to parse the text first,
 * falls back to writing it as given, and logs only if both attempts fail.
 */
using System;
using System.IO;
using System.Text;
using Aspose.Email;
using Aspose.Email.Mapi;

namespace MacMBoxExport
{
    public partial class MailboxExporter
    {
        /// <summary>
        /// Returns true for every attachment of a plain-text message, for HTML-body attachments
        /// that are referenced or are PNG images, and for RTF-body attachments whose attach method
        /// equals 6.
        /// </summary>
        public bool IsInlineAttachment(MapiAttachment att, MapiMessage msg)
        {
            switch (msg.BodyType)
            {
                case BodyContentType.PlainText:
                    return true;
                case BodyContentType.Html:
                    // Without a flags property, the HTML branch goes on to the PNG test below.
                    if (att.Properties.ContainsKey(MapiPropertyTag.PR_ATTACH_FLAGS))
                    {
                        var attachFlags = att.GetPropertyLong(MapiPropertyTag.PR_ATTACH_FLAGS);

                        // Only this bit is tested, and other bits do not change the outcome: flags
                        // 0x5 & 0x4 = 0x4, so the branch is taken.
                        const long attInvisibleInHtml = 0x00000004;

                        // Attachments with the bit set are inline only when something references
                        // them; when the bit is clear, only the PNG test decides.
                        if (attachFlags != null && (attachFlags & attInvisibleInHtml) == attInvisibleInHtml)
                        {
                            if (att.Properties.ContainsKey(MapiPropertyTag.PR_ATTACH_CONTENT_ID)
                                || att.Properties.ContainsKey(MapiPropertyTag.PR_ATTACH_CONTENT_ID_W))
                            {
                                string contentId = att.Properties.ContainsKey(MapiPropertyTag.PR_ATTACH_CONTENT_ID)
                                    ? att.Properties[MapiPropertyTag.PR_ATTACH_CONTENT_ID].GetString()
                                    : att.Properties[MapiPropertyTag.PR_ATTACH_CONTENT_ID_W].GetString();

                                // A plain substring search of the HTML body, so the ID can match
                                // anywhere in the markup.
                                if (msg.BodyHtml.Contains(contentId))
                                {
                                    return true;
                                }
                            }

                            // A content location or content base counts as a reference even
                            // without a matching content ID.
                            if (att.Properties.ContainsKey(MapiPropertyTag.PR_CONTENT_LOCATION)
                                || att.Properties.ContainsKey(MapiPropertyTag.PR_CONTENT_BASE))
                            {
                                return true;
                            }

                            return false;
                        }
                        else if (att.Properties.ContainsKey(MapiPropertyTag.PR_ATTACH_MIME_TAG) &&
                                 att.Properties[MapiPropertyTag.PR_ATTACH_MIME_TAG].GetString() == "image/png"
                                || (att.Properties.ContainsKey(MapiPropertyTag.PR_ATTACH_MIME_TAG_W) &&
                                 att.Properties[MapiPropertyTag.PR_ATTACH_MIME_TAG_W].GetString() == "image/png"))
                        {
                            // Either MIME-tag variant qualifies, but only when it equals
                            // "image/png" exactly, because == is case-sensitive.
                            return true;
                        }
                    }
                    else if (att.Properties.ContainsKey(MapiPropertyTag.PR_ATTACH_MIME_TAG) &&
                             att.Properties[MapiPropertyTag.PR_ATTACH_MIME_TAG].GetString() == "image/png"
                            || (att.Properties.ContainsKey(MapiPropertyTag.PR_ATTACH_MIME_TAG_W) &&
                             att.Properties[MapiPropertyTag.PR_ATTACH_MIME_TAG_W].GetString() == "image/png"))
                    {
                        return true;
                    }

                    // All other HTML-body attachments end up here, including those with flags
                    // whose bit is clear and that are not PNG.
                    return false;
                case BodyContentType.Rtf:
                    // For RTF bodies, an attachment without an attach-method property is never
                    // inline.
                    if (att.Properties.ContainsKey(MapiPropertyTag.PR_ATTACH_METHOD))
                    {
                        var attachMethod = att.GetPropertyLong(MapiPropertyTag.PR_ATTACH_METHOD);
                        return attachMethod == 6;
                    }

                    return false;
                default:
                    // Any other body format throws, so callers must handle this for unrecognised
                    // messages.
                    throw new System.ArgumentOutOfRangeException();
            }
        }

        public void writeEmailAddr(string path, string file, MailAddress data)
        {
            string newpath = path + "/" + file;

            if (!File.Exists(newpath))
            {
                // A new file is written as UTF-8 and starts with an empty line, so the first
                // record lands on line two.
                File.WriteAllText(newpath, "", Encoding.UTF8);
                File.AppendAllText(newpath, System.Environment.NewLine);

                // Quotes are removed because the double quote separates the fields of the record.
                string ModifiedName = data.DisplayName.Replace(((char)34).ToString(), "");
                string ModifiedNameAdd = data.OriginalAddressString.Replace(((char)34).ToString(), "");

                string tags = data.Address + ((char)34).ToString() + ModifiedName + ((char)34).ToString() + ModifiedNameAdd;
                File.AppendAllText(newpath, tags);
                File.AppendAllText(newpath, System.Environment.NewLine);
            }
            else
            {
                string ModifiedName = data.DisplayName.Replace(((char)34).ToString(), "");
                string ModifiedNameAdd = data.OriginalAddressString.Replace(((char)34).ToString(), "");

                string tags = data.Address + ((char)34).ToString() + ModifiedName + ((char)34).ToString() + ModifiedNameAdd;
                File.AppendAllText(newpath, tags);
                File.AppendAllText(newpath, System.Environment.NewLine);
            }
        }

        /// <summary>
        /// The path goes in unescaped between double quotes, so it must not contain a double quote
        /// itself.
        /// </summary>
        public string ImagePathToHtml(string imagePath)
        {
            return "<img src=\"" + imagePath + "\">";
        }

        /// <summary>
        /// Writes a record from raw text. It parses the text first; if anything in that attempt
        /// throws, it writes the text itself instead.
        /// </summary>
        public void writeEmailAddrFromBody(string path, string file, string email)
        {
            bool failed = false;
            try
            {
                // The implicit conversion from string to MailAddress parses the text, and a
                // failure here sends control to the fallback.
                MailAddress data = email;
                string newpath = path + "\\" + file;

                if (!File.Exists(newpath))
                {
                    File.WriteAllText(newpath, "", Encoding.UTF8);
                    File.AppendAllText(newpath, System.Environment.NewLine);

                    string ModifiedName = data.DisplayName.Replace(((char)34).ToString(), "");
                    string ModifiedNameAdd = data.OriginalAddressString.Replace(((char)34).ToString(), "");

                    string tags = data.Address + ((char)34).ToString() + ModifiedName + ((char)34).ToString() + ModifiedNameAdd;
                    File.AppendAllText(newpath, tags);
                    File.AppendAllText(newpath, System.Environment.NewLine);
                }
                else
                {
                    string ModifiedName = data.DisplayName.Replace(((char)34).ToString(), "");
                    string ModifiedNameAdd = data.OriginalAddressString.Replace(((char)34).ToString(), "");

                    string tags = data.Address + ((char)34).ToString() + ModifiedName + ((char)34).ToString() + ModifiedNameAdd;
                    File.AppendAllText(newpath, tags);
                    File.AppendAllText(newpath, System.Environment.NewLine);
                }
            }
            catch (Exception)
            {
                failed = true;
            }
            if (!failed)
            {
                return;
            }
            try
            {
                string newpath = path + "\\" + file;
                if (!File.Exists(newpath))
                {
                    File.WriteAllText(newpath, "", Encoding.UTF8);
                    File.AppendAllText(newpath, System.Environment.NewLine);

                    string ModifiedName = email.Replace(((char)34).ToString(), "");

                    string tags = ModifiedName + ((char)34).ToString() + ModifiedName + ((char)34).ToString() + ModifiedName;
                    File.AppendAllText(newpath, tags);
                    File.AppendAllText(newpath, System.Environment.NewLine);
                }
                else
                {
                    string ModifiedName = email.Replace(((char)34).ToString(), "");

                    string tags = ModifiedName + ((char)34).ToString() + ModifiedName + ((char)34).ToString() + ModifiedName;
                    File.AppendAllText(newpath, tags);
                    File.AppendAllText(newpath, System.Environment.NewLine);
                }
            }
            catch (Exception e)
            {
                // If the fallback also fails, the error is only logged, so this method never
                // passes an exception to its caller.
                string tags = String.Format("error due {0}", e);
                bool obj = LogDll.WriteErrorLog(" " + tags + " ");
            }
        }
    }
}
