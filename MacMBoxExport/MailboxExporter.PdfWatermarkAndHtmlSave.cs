/*
 * Stamps watermark text onto PDF pages, works out free file paths for the PDF, MHTML and HTML
 * exports of an email, and saves Aspose.Email messages in those formats. Each of the two path
 * resolvers returns its result through ref parameters. It first adds a number to the name until
 * the name is unused, then cuts names that are too long. It then creates and deletes a probe file,
 * and falls back to a name built from the folder's running email count if that check fails. The
 * save methods write a message to a path chosen this way.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using iText.Kernel.Pdf;
using iText.Kernel.Pdf.Canvas;
using iText.Layout;
using iText.Layout.Element;
using iText.Kernel.Font;
using iText.IO.Font;
using iText.Kernel.Colors;
using iText.Kernel.Pdf.Extgstate;
using iText.Layout.Properties;
using Aspose.Email;

namespace MacMBoxExport
{
    public partial class MailboxExporter
    {
        /// <summary>
        /// Writes a stamped copy beside the input and then puts it in place of the input, so the
        /// caller's path stays the same.
        /// </summary>
        public void WaterMarkPdf(string strFile)
        {
            // Drops the last four characters, so the input must end in a four-character extension
            // such as ".pdf"; for example, "a/mail.pdf" becomes "a/mail_WM.pdf".
            string strNewFile = strFile.Remove(strFile.Length - 4);
            strNewFile += "_WM.pdf";
            PdfReader reader = new PdfReader(strFile);
            PdfWriter writer = new PdfWriter(strNewFile);
            PdfDocument pdfDoc = new PdfDocument(reader, writer);
            PdfPage page = pdfDoc.GetFirstPage();
            PdfResources resources = new PdfResources();
            PdfCanvas canvas = new PdfCanvas(page.NewContentStreamBefore(), resources, pdfDoc);
            PdfFont font = PdfFontFactory.CreateFont(FontProgramFactory.CreateFont(iText.IO.Font.Constants.StandardFonts.HELVETICA));
            // The stamp text defaults to this string and is replaced only when the product root
            // directory constant matches the value below.
            string strText = "DEMO VERSION - PLEASE BUY ";

            if (ConstantsDll.PRODUCTROOTDIR == @"AlroLorEXE")
            {
                strText = "Examplesoft EXE IMPORTER";
            }
            int numberOfPages = pdfDoc.GetNumberOfPages();
            // Stepping by 25 stamps pages 1, 26, 51 and so on; a 30-page file gets the stamp on
            // pages 1 and 26 only.
            for (int i = 1; i <= numberOfPages; i += 25)
            {
                PdfCanvas over = new PdfCanvas(pdfDoc.GetPage(i));
                PdfCanvas oCanvas = over.SetFillColor(ColorConstants.RED);
                Paragraph p = new Paragraph(strText).SetFont(font).SetFontSize(150);
                // Saving the graphics state here and restoring it after drawing keeps the red fill
                // and 30% opacity limited to the stamp, so later content on the page is not
                // affected.
                PdfCanvas canvasTmp = over.SaveState();
                PdfExtGState gs1 = new PdfExtGState();
                PdfExtGState pExtGs = gs1.SetFillOpacity(0.3f);
                PdfCanvas pCanvas = over.SetExtGState(gs1);
                // Draws the 150-point text centred on the point (300, 400) of the default page
                // size, with the rotation argument given last.
                new iText.Layout.Canvas(over, pdfDoc.GetDefaultPageSize())
                    .ShowTextAligned(p, 300, 400, 1, TextAlignment.CENTER, VerticalAlignment.BOTTOM, 45);
                over.RestoreState();
            }
            // Closing writes out the stamped file and releases both files; the delete and move
            // below need both to be closed first.
            pdfDoc.Close();
            File.Delete(strFile);
            File.Move(strNewFile, strFile);
            File.Delete(strNewFile);
        }
        /// <summary>
        /// Builds DFP/str/name.pdf and changes the name until it is unused, then returns it in
        /// strActualName.
        /// </summary>
        public void ResolveUniquePdfFileName(ref string strActualName, string DFP, string strFileSavingName, string str, int iCurConvertedEMailsPerFolder)
        {
            strActualName = DFP + ConstantsDll.SLASH + str + ConstantsDll.SLASH + strFileSavingName + @".pdf";
            // Numbering starts at 2: if "name.pdf" exists, the next try is "name_2.pdf", then
            // "name_3.pdf".
            int iIt = 2;
            while (File.Exists(strActualName))
            {
                strActualName = string.Empty;
                strActualName = DFP + ConstantsDll.SLASH + str + ConstantsDll.SLASH + strFileSavingName + ConstantsDll.UNDERSCORE + iIt.ToString() + @".pdf";
                iIt += 1;
            }
            try
            {
                if (strActualName.Length > 260)
                {
                    string strtemp = "";
                    // A 300-character path keeps its first 240 characters and then gets ".pdf",
                    // for a length of 244; clashes among cut names are numbered from _1.
                    strtemp = strActualName.Remove(240, strActualName.Length - 240);
                    strActualName = strtemp;
                    strActualName = strActualName + @".pdf";
                    int iItLocal = 1;
                    while (File.Exists(strActualName))
                    {
                        strActualName = strtemp + ConstantsDll.UNDERSCORE + iItLocal.ToString() + @".pdf";
                        iItLocal = iItLocal + 1;
                    }
                }
                // Creating an empty file checks that the path can be written; if this throws, the
                // file is missing and the check below falls back to the count-based name.
                File.Create(strActualName).Close();
            }
            catch(Exception e)
            {
                string strerr7 = string.Format(ConstantsDll.ERROR_FORMAT, e);
                LogDll.WriteErrorLog(ConstantsDll.LOGTEXT + strerr7 + "Mail-182");
            }
            // The probe file is removed so that the real save can create it. If the delete fails,
            // or the probe never existed, the name becomes DFP/<count>.pdf; that name is not
            // checked for clashes.
            if (File.Exists(strActualName))
            {
                try
                {
                    File.Delete(strActualName);
                }
                catch (Exception e) 
                { 
                    string strerr8 = string.Format(ConstantsDll.ERROR_FORMAT, e); 
                    bool bw = LogDll.WriteErrorLog(ConstantsDll.LOGTEXT + strerr8 + "Mail-199"); 
                    strActualName = DFP + ConstantsDll.SLASH +  iCurConvertedEMailsPerFolder.ToString() +  @".pdf";
                }
            }
            else
            {
                strActualName = DFP + ConstantsDll.SLASH +  iCurConvertedEMailsPerFolder.ToString() +  @".pdf";
            }
        }
        public void SaveMessageAsMhtml(MailMessage mailMessage, string strActualName)
        {
            // UTF-8 is set on the message body before the save, so the MHTML body is written in
            // that encoding.
            mailMessage.BodyEncoding = Encoding.UTF8;
            mailMessage.Save(strActualName, Aspose.Email.SaveOptions.DefaultMhtml);
        }
        /// <summary>
        /// Works like ResolveUniquePdfFileName but uses the EIGHT suffix, and also picks the
        /// attachment folder through strAttDir.
        /// </summary>
        public void ResolveAttachmentPath(ref string strAttDir, ref string strActualName, string DFP, string strFileSavingName, string str, int iCurConvertedEMailsPerFolder)
        {
            strActualName = DFP + ConstantsDll.SLASH + str + ConstantsDll.SLASH + strFileSavingName + ConstantsDll.EIGHT;
            try
            {
                // An existing attachment root gets a "<str>_ATTACHMENTS" subfolder; a missing
                // root, or a failure to create the subfolder, sends attachments to DFP.
                if (Directory.Exists(strAttDir))
                {

                    strAttDir = strAttDir + ConstantsDll.SLASH + str + "_ATTACHMENTS";
                    try
                    {
                        DirectoryInfo di = Directory.CreateDirectory(strAttDir);
                    }
                    catch (Exception e)
                    {
                        string strerr11 = string.Format(ConstantsDll.ERROR_FORMAT, e);
                        bool bp = LogDll.WriteErrorLog(ConstantsDll.LOGTEXT + strerr11 + "Mail-253");

                        strAttDir = DFP;
                    }
                }
                else
                {
                    strAttDir = DFP;
                }
            }
            catch(Exception e)
            { 
                string strerr10 = string.Format(ConstantsDll.ERROR_FORMAT, e); 
                LogDll.WriteErrorLog(ConstantsDll.LOGTEXT + strerr10 + "Mail-266"); 
                strAttDir = DFP;
            }
            int iIt = 2;
            // The numbering, cutting and probe steps below follow the PDF resolver step for step,
            // with the EIGHT suffix in place of ".pdf".
            while (File.Exists(strActualName))
            {
                strActualName = string.Empty;
                strActualName = DFP + ConstantsDll.SLASH + str + ConstantsDll.SLASH + strFileSavingName + ConstantsDll.UNDERSCORE + iIt.ToString() + ConstantsDll.EIGHT;
                iIt += 1;
            }
            try
            {
                if (strActualName.Length > 260)
                {
                    string strtemp = "";
                    strtemp = strActualName.Remove(240, strActualName.Length - 240);
                    strActualName = strtemp;
                    strActualName = strActualName + ConstantsDll.EIGHT;
                    int iItLocal = 1;
                    while (File.Exists(strActualName))
                    {
                        strActualName = strtemp + ConstantsDll.UNDERSCORE + iItLocal.ToString() + ConstantsDll.EIGHT;
                        iItLocal = iItLocal + 1;
                    }
                }
                File.Create(strActualName).Close();
            }
            catch(Exception e)
            { 
                string strerr12 = string.Format(ConstantsDll.ERROR_FORMAT, e); 
                LogDll.WriteErrorLog(ConstantsDll.LOGTEXT + strerr12 + "Mail-306"); 
            }
            // If the probe cannot be deleted or was never created, the name falls back to
            // DFP/<count> with the EIGHT suffix.
            if (File.Exists(strActualName))
            {
                try
                {
                    File.Delete(strActualName);
                }
                catch (Exception e)
                {
                    string strerr13 = string.Format(ConstantsDll.ERROR_FORMAT, e);
                    LogDll.WriteErrorLog(ConstantsDll.LOGTEXT + strerr13 + "Mail-325");
                    strActualName = DFP + ConstantsDll.SLASH +  iCurConvertedEMailsPerFolder.ToString() +   ConstantsDll.EIGHT;
                }
            }
            else
            {
                strActualName = DFP + ConstantsDll.SLASH + iCurConvertedEMailsPerFolder.ToString() + ConstantsDll.EIGHT;
            }
        }
        public void SaveMessageAsHtml(MailMessage mailMessage, string strActualName)
        {
            // The encoding is set before saving, as in the MHTML save, but here the message is
            // written with the default HTML save options.
            mailMessage.BodyEncoding = Encoding.UTF8;
            mailMessage.Save(strActualName, Aspose.Email.SaveOptions.DefaultHtml);
        }
    }
}
