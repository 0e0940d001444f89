/*
 * Appends every attachment file found under a folder, searched recursively, to an existing message
 * PDF and then writes the result back over that PDF. MergeAttachmentsIntoPdf opens the message PDF as the starting
 * merged document, walks each file and picks a converter by file extension. Each converter writes
 * pages to a sibling file ending in "_Temp.pdf", which is passed to PdfDocument.Merge, after which
 * the source and the sibling are deleted. Every file is handled in its own try block, so one
 * failure is logged through LogDll and the loop moves on. After the loop the merged document is
 * saved to a separate temp path, and that file is moved onto the original name.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Aspose.Words;
using Aspose.Words.Drawing;
using Aspose.Words.Saving;
using Syncfusion.DocIO;
using Syncfusion.DocIO.DLS;
using Syncfusion.DocIORenderer;
using Syncfusion.Pdf;
using Syncfusion.PresentationToPdfConverter;
using Syncfusion.XlsIORenderer;
using LoadOptions = Aspose.Words.Loading.LoadOptions;


namespace MacMBoxExport
{
    public partial class MailboxExporter
    {
        public Int32 MergeAttachmentsIntoPdf(string strActualPDFName, string strAttPath)
        {
            // Strips the extension of the path before adding "_TEMP.pdf". For example,
            // "abcdef.pdf" becomes "abcdef", then "abcdef_TEMP.pdf", in the same folder.
            String temp = Path.ChangeExtension(strActualPDFName, null);
            temp = temp + "_TEMP.pdf";
            try
            {
                PdfDocument doc1 = new PdfDocument();

                FileStream fs1 = new FileStream(strActualPDFName, FileMode.Open, FileAccess.Read);

                // Merging the message PDF into an empty PdfDocument gives a running document whose
                // first pages are the message itself. The attachment branches below merge into
                // this running document.
                PdfDocumentBase pdfDoc = PdfDocument.Merge(doc1, (FileStream)fs1);

                // "*.*" with AllDirectories visits every file in the folder and all its
                // subfolders. The extension tests below are separate if statements rather than
                // else-if. No file can match two of them, because every extension tested is
                // distinct, and ".htm" does not match a name ending in ".html". EndsWith is
                // case-sensitive, so a name such as "PHOTO.JPG" matches no branch and is left
                // untouched.
                foreach (string strPDFEntry in Directory.EnumerateFiles(strAttPath, "*.*", SearchOption.AllDirectories))
                {
                    if (strPDFEntry.EndsWith(".docx") || strPDFEntry.EndsWith(".doc"))
                    {
                        try
                        {
                            // Both .doc and .docx are loaded with FormatType.Automatic. If loading
                            // or conversion throws, the catch below retries the same file with
                            // Aspose.Words, whose default LoadOptions detect the format from the
                            // content.
                            DocIORenderer docxtoPDF_Converter = new DocIORenderer();
                            FileStream fsIn = new FileStream(strPDFEntry, FileMode.Open, FileAccess.Read);
                            WordDocument doc = new WordDocument(fsIn, Syncfusion.DocIO.FormatType.Automatic);
                            //Converts Word document to PDF
                            PdfDocument pdfDocument1 = docxtoPDF_Converter.ConvertToPDF(doc);

                            //Saves the PDF file
                            FileStream fs = new FileStream(strPDFEntry + "_Temp.pdf", FileMode.OpenOrCreate, FileAccess.ReadWrite);
                            pdfDocument1.Save(fs);
                            pdfDocument1.Close();
                            docxtoPDF_Converter.Dispose();
                            doc.Dispose();
                            fsIn.Close();
                            fs.Close();

                            FileStream fs3 = new FileStream(strPDFEntry + "_Temp.pdf", FileMode.Open, FileAccess.Read);

                            pdfDoc = PdfDocument.Merge((PdfDocumentBase)pdfDoc, fs3);
                            // The source attachment is deleted only after its pages were merged.
                            // If any earlier step throws, the attachment stays on disk.
                            File.Delete(strPDFEntry);
                            // Deleting the temp file has its own try, so a failed delete is only
                            // logged. Without it, the exception would reach the outer catch, which
                            // reruns the conversion through Aspose.Words and merges the same pages
                            // a second time.
                            try
                            {
                                File.Delete(strPDFEntry + "_Temp.pdf");
                            }
                            catch (Exception exC)
                            {
                                string strtest1 = string.Format(ConstantsDll.ERROR_FORMAT, exC);
                                bool ret7 = LogDll.WriteErrorLog("C# Error: " + strtest1 + "\n \n");
                            }
                        }
                        catch (Exception exC)
                        {
                            // Fallback path for Word files. The first failure is logged, then
                            // Aspose.Words converts the file straight to the temp PDF, and the
                            // same merge-and-delete steps follow. If this also fails, both
                            // exceptions end up in the log and the file is left in place.
                            try
                            {
                                string strtest1 = string.Format(ConstantsDll.ERROR_FORMAT, exC);
                                bool ret7 = LogDll.WriteErrorLog("C# Error: " + strtest1 + "\n \n");
                                LoadOptions lOpts = new LoadOptions();
                                Aspose.Words.Document oDoc;
                                using (FileStream fsDoc = new FileStream(strPDFEntry, FileMode.Open, FileAccess.Read))
                                {
                                    oDoc = new Aspose.Words.Document(fsDoc, lOpts);
                                }
                                oDoc.Save(strPDFEntry + "_Temp.pdf", SaveFormat.Pdf);

                                FileStream fs3 = new FileStream(strPDFEntry + "_Temp.pdf", FileMode.Open, FileAccess.Read);

                                pdfDoc = PdfDocument.Merge((PdfDocumentBase)pdfDoc, fs3);
                                File.Delete(strPDFEntry);
                                try
                                {
                                    File.Delete(strPDFEntry + "_Temp.pdf");
                                }
                                catch (Exception exC2)
                                {
                                    string strtest2 = string.Format(ConstantsDll.ERROR_FORMAT, exC2);
                                    bool ret8 = LogDll.WriteErrorLog("C# Error: " + strtest2 + "\n \n");
                                }
                            }
                            catch (Exception exC1)
                            {
                                string strtest1 = string.Format(ConstantsDll.ERROR_FORMAT, exC1);
                                bool ret7 = LogDll.WriteErrorLog("C# Error: " + strtest1 + "\n \n");
                            }
                        }
                    }
                    if (strPDFEntry.EndsWith(".xlsx") || strPDFEntry.EndsWith(".xls"))
                    {
                        try
                        {
                            // Excel files are converted by XlsIORenderer straight from the file
                            // stream. The resulting PDF is written to the temp file and then
                            // merged.
                            XlsIORenderer converter = new XlsIORenderer();
                            //Loads an existing Excel document
                            FileStream fsIn = new FileStream(strPDFEntry, FileMode.Open, FileAccess.Read);
                            PdfDocument pdfDocument1 = converter.ConvertToPDF(fsIn);

                            FileStream fs = new FileStream(strPDFEntry + "_Temp.pdf", FileMode.OpenOrCreate, FileAccess.ReadWrite);
                            pdfDocument1.Save(fs);
                            pdfDocument1.Close();
                            fsIn.Close();
                            fs.Close();

                            FileStream fs3 = new FileStream(strPDFEntry + "_Temp.pdf", FileMode.Open, FileAccess.Read);

                            // The value returned by Merge here is stored in pdfNew, not in pdfDoc,
                            // unlike the Word, PowerPoint, RTF, HTML and PDF branches.
                            PdfDocumentBase pdfNew = PdfDocument.Merge((PdfDocumentBase)pdfDoc, fs3);
                            File.Delete(strPDFEntry);
                            try
                            {
                                File.Delete(strPDFEntry + "_Temp.pdf");
                            }
                            catch (Exception exC)
                            {
                                string strtest1 = string.Format(ConstantsDll.ERROR_FORMAT, exC);
                                bool ret7 = LogDll.WriteErrorLog("C# Error: " + strtest1 + "\n \n");
                            }
                        }
                        catch (Exception exC)
                        {
                            string strtest1 = string.Format(ConstantsDll.ERROR_FORMAT, exC);
                            LogDll.WriteErrorLog("C# Error: " + strtest1 + "\n \n");
                        }
                    }
                    if (strPDFEntry.EndsWith(".ppt") || strPDFEntry.EndsWith(".pptx"))
                    {
                        try
                        {
                            // Presentation.Open loads the slides by path, and
                            // PresentationToPdfConverter renders them into a new PdfDocument. That
                            // document is then saved to the temp file in the same way as the Word
                            // branch.
                            Syncfusion.Presentation.IPresentation pptDoc = Syncfusion.Presentation.Presentation.Open(strPDFEntry);
                            PdfDocument pdfDocument = PresentationToPdfConverter.Convert(pptDoc);

                            //Saves the PDF file
                            FileStream fs = new FileStream(strPDFEntry + "_Temp.pdf", FileMode.OpenOrCreate, FileAccess.ReadWrite);
                            pdfDocument.Save(fs);
                            pdfDocument.Close();
                            pptDoc.Dispose();
                            fs.Close();

                            FileStream fs3 = new FileStream(strPDFEntry + "_Temp.pdf", FileMode.Open, FileAccess.Read);

                            pdfDoc = PdfDocument.Merge((PdfDocumentBase)pdfDoc, fs3);
                            File.Delete(strPDFEntry);
                            try
                            {
                                File.Delete(strPDFEntry + "_Temp.pdf");
                            }
                            catch (Exception exC)
                            {
                                string strtest1 = string.Format(ConstantsDll.ERROR_FORMAT, exC);
                                LogDll.WriteErrorLog("C# Error: " + strtest1 + "\n \n");
                            }
                        }
                        catch (Exception exC)
                        {
                            string strtest1 = string.Format(ConstantsDll.ERROR_FORMAT, exC);
                            bool ret7 = LogDll.WriteErrorLog("C# Error: " + strtest1 + "\n \n");
                        }
                    }
                    if (strPDFEntry.EndsWith(".rtf"))
                    {
                        try
                        {
                            LoadOptions lOpts = new LoadOptions();
                            Aspose.Words.Saving.SaveOutputParameters param = new Aspose.Words.Document(new FileStream(strPDFEntry, FileMode.Open, FileAccess.Read), lOpts).Save(strPDFEntry + "_Temp.pdf", SaveFormat.Pdf);

                            FileStream fs3 = new FileStream(strPDFEntry + "_Temp.pdf", FileMode.Open, FileAccess.Read);

                            pdfDoc = PdfDocument.Merge((PdfDocumentBase)pdfDoc, fs3);
                            File.Delete(strPDFEntry);
                            try
                            {
                                File.Delete(strPDFEntry + "_Temp.pdf");
                            }
                            catch (Exception exC)
                            {
                                string strtest1 = string.Format(ConstantsDll.ERROR_FORMAT, exC);
                                bool ret7 = LogDll.WriteErrorLog("C# Error: " + strtest1 + "\n \n");
                            }
                        }
                        catch (Exception exC)
                        {
                            string strtest1 = string.Format(ConstantsDll.ERROR_FORMAT, exC);
                            bool ret7 = LogDll.WriteErrorLog("C# Error: " + strtest1 + "\n \n");
                        }
                    }
                    if (strPDFEntry.EndsWith(".html"))
                    {
                        try
                        {
                            // The file's bytes are decoded as UTF-8. Any byte sequences that are
                            // not valid UTF-8 become the Unicode replacement character, U+FFFD, at
                            // this step.
                            byte[] input = File.ReadAllBytes(strPDFEntry);
                            String newTxt = System.Text.Encoding.UTF8.GetString(input);
                            try
                            {
                                MemoryStream ms1 = new MemoryStream(System.Text.Encoding.UTF8.GetBytes(newTxt));
                                StreamWriter writer1 = new StreamWriter(ms1);
                                writer1.Write(newTxt);
                                writer1.Flush();
                                ms1.Position = 0;
                                LoadOptions lOpts = new LoadOptions();
                                // Sets Aspose.Words to read the in-memory stream as UTF-8,
                                // matching how the text was decoded above.
                                lOpts.Encoding = System.Text.Encoding.UTF8;
                                Aspose.Words.Saving.SaveOutputParameters param = (new Aspose.Words.Document(ms1, lOpts)).Save(strPDFEntry + "_Temp.pdf", SaveFormat.Pdf);
                            }
                            catch (Exception exC)
                            {
                                string strtest1 = string.Format(ConstantsDll.ERROR_FORMAT, exC);
                                bool ret7 = LogDll.WriteErrorLog("C# Error: " + strtest1 + "\n \n");
                            }

                            FileStream fs3 = new FileStream(strPDFEntry + "_Temp.pdf", FileMode.Open, FileAccess.Read);

                            pdfDoc = PdfDocument.Merge((PdfDocumentBase)pdfDoc, fs3);
                            File.Delete(strPDFEntry);
                            try
                            {
                                File.Delete(strPDFEntry + "_Temp.pdf");
                            }
                            catch (Exception exC1)
                            {
                                string strtest1 = string.Format(ConstantsDll.ERROR_FORMAT, exC1);
                                bool ret7 = LogDll.WriteErrorLog("C# Error: " + strtest1 + "\n \n");
                            }
                        }
                        catch (Exception exC)
                        {
                            String strWT1 = String.Format(ConstantsDll.ERROR_FORMAT, exC);
                            LogDll.WriteErrorLog("C# Error: " + strWT1 + "\n \n");
                        }
                    }
                    if (strPDFEntry.EndsWith(".htm") || strPDFEntry.EndsWith(".ans"))
                    {
                        try
                        {
                            // .htm and .ans files are given to Aspose.Words with default options,
                            // unlike .html, which goes through the UTF-8 path above.
                            LoadOptions lOpts = new LoadOptions();
                            new Aspose.Words.Document(new FileStream(strPDFEntry, FileMode.Open, FileAccess.Read), lOpts).Save(strPDFEntry + "_Temp.pdf", SaveFormat.Pdf);

                            FileStream fs3 = new FileStream(strPDFEntry + "_Temp.pdf", FileMode.Open, FileAccess.Read);

                            pdfDoc = PdfDocument.Merge((PdfDocumentBase)pdfDoc, fs3);
                            File.Delete(strPDFEntry);
                            try
                            {
                                File.Delete(strPDFEntry + "_Temp.pdf");
                            }
                            catch (Exception exC)
                            {
                                string strtest1 = string.Format(ConstantsDll.ERROR_FORMAT, exC);
                                bool ret7 = LogDll.WriteErrorLog("C# Error: " + strtest1 + "\n \n");
                            }
                        }
                        catch (Exception exC)
                        {
                            string strtest1 = string.Format(ConstantsDll.ERROR_FORMAT, exC);
                            bool ret7 = LogDll.WriteErrorLog("C# Error: " + strtest1 + "\n \n");
                        }
                    }
                    if (strPDFEntry.EndsWith(".eml"))
                    {
                        try
                        {
                            // Replace changes every ".eml" in the full path, not just the
                            // extension. A folder whose name contains ".eml" is renamed in the
                            // target path too, so File.Move then throws and the error is logged.
                            // File.Move also throws if a file with the target name already exists.
                            String strRenamedFile = strPDFEntry.Replace(".eml", ".msg");

                            // Aspose.Words reads the message under its renamed ".msg" path. If the
                            // conversion fails after this move, the file stays on disk under the
                            // .msg name, not the original .eml name.
                            File.Move(strPDFEntry, strRenamedFile);

                            LoadOptions lOpts = new LoadOptions();
                            new Aspose.Words.Document(new FileStream(strRenamedFile, FileMode.Open, FileAccess.Read), lOpts).Save(strRenamedFile + "_Temp.pdf", SaveFormat.Pdf);

                            FileStream fs3 = new FileStream(strRenamedFile + "_Temp.pdf", FileMode.Open, FileAccess.Read);

                            // As in the Excel branch, the merge result is stored in a local
                            // variable (pdfNewDoc), not assigned back to pdfDoc.
                            PdfDocumentBase pdfNewDoc = PdfDocument.Merge((PdfDocumentBase)pdfDoc, fs3);
                            File.Delete(strRenamedFile);
                            try
                            {
                                File.Delete(strRenamedFile + "_Temp.pdf");
                            }
                            catch (Exception exC)
                            {
                                string strtest1 = string.Format(ConstantsDll.ERROR_FORMAT, exC);
                                bool ret7 = LogDll.WriteErrorLog("C# Error: " + strtest1 + "\n \n");
                            }
                        }
                        catch (Exception exC)
                        {
                            string strtest1 = string.Format(ConstantsDll.ERROR_FORMAT, exC);
                            bool ret7 = LogDll.WriteErrorLog("C# Error: " + strtest1 + "\n \n");
                        }
                    }
                    if (strPDFEntry.EndsWith(".png") || strPDFEntry.EndsWith(".gif") ||
                        strPDFEntry.EndsWith(".jpg") || strPDFEntry.EndsWith(".bmp") ||
                        strPDFEntry.EndsWith(".jpeg"))
                    {
                        try
                        {
                            try
                            {
                                // Images are placed into a new, empty Aspose.Words document
                                // through DocumentBuilder.InsertImage. That document is then saved
                                // as PDF, so each image becomes its own PDF page content.
                                Aspose.Words.Document doc = new Aspose.Words.Document();
                                DocumentBuilder builder = new DocumentBuilder(doc);
                                Aspose.Words.Drawing.Shape shape = builder.InsertImage(strPDFEntry);
                                Aspose.Words.Saving.SaveOutputParameters param = doc.Save(strPDFEntry + "_Temp.pdf", SaveFormat.Pdf);
                            }
                            catch (Exception exC1)
                            {
                                string strtest1 = string.Format(ConstantsDll.ERROR_FORMAT, exC1);
                                bool ret7 = LogDll.WriteErrorLog("C# Error: " + strtest1 + "\n \n");
                            }

                            FileStream fs3 = new FileStream(strPDFEntry + "_Temp.pdf", FileMode.Open, FileAccess.Read);

                            PdfDocumentBase pdfNewDoc = PdfDocument.Merge((PdfDocumentBase)pdfDoc, fs3);
                            File.Delete(strPDFEntry);
                            try
                            {
                                File.Delete(strPDFEntry + "_Temp.pdf");
                            }
                            catch (Exception exC)
                            {
                                string strtest1 = string.Format(ConstantsDll.ERROR_FORMAT, exC);
                                LogDll.WriteErrorLog("C# Error: " + strtest1 + "\n \n");
                            }
                        }
                        catch (Exception exC)
                        {
                            string strtest1 = string.Format(ConstantsDll.ERROR_FORMAT, exC);
                            bool ret7 = LogDll.WriteErrorLog("C# Error: " + strtest1 + "\n \n");
                        }
                    }
                    if (strPDFEntry.EndsWith(".pdf"))
                    {
                        try
                        {
                            // An attachment that is already a PDF is merged as it is, with no temp
                            // file. It is deleted after the merge.
                            FileStream fs3 = new FileStream(strPDFEntry, FileMode.Open, FileAccess.Read);

                            pdfDoc = PdfDocument.Merge((PdfDocumentBase)pdfDoc, fs3);
                            File.Delete(strPDFEntry);
                        }
                        catch (Exception exC)
                        {
                            string strtest1 = string.Format(ConstantsDll.ERROR_FORMAT, exC);
                            bool ret7 = LogDll.WriteErrorLog("C# Error: " + strtest1 + "\n \n");
                        }
                    }
                }

                // Removes any leftover temp file from an earlier run before the combined document
                // is written.
                if (File.Exists(temp))
                {
                    File.Delete(temp);
                }

                // The combined document is written to the temp path first. The original is deleted
                // only after Save finishes, so a failed save leaves the original message PDF in
                // place.
                FileStream fs2 = new FileStream(temp, FileMode.Create, FileAccess.Write);
                pdfDoc.Save(fs2);
                pdfDoc.Close();
                fs2.Close();
                fs1.Close();

                doc1 = null;

                if (File.Exists(strActualPDFName))
                {
                    File.Delete(strActualPDFName);
                }

                File.Move(temp, strActualPDFName);
                File.Delete(temp);
            }
            catch (Exception exC)
            {
                // Catches failures outside the per-file blocks, such as opening the message PDF,
                // enumerating the folder, saving or moving. Each is logged in the same format as
                // the per-file errors, and the method still returns 0.
                String strWT1 = String.Format(ConstantsDll.ERROR_FORMAT, exC);
                bool ret1 = LogDll.WriteErrorLog("C# Error: " + strWT1 + "\n \n");
            }
            return 0;
        }

    }
}
