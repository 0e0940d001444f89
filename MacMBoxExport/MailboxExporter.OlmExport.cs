/*
 * Packs every file and subfolder under a folder into one binary archive at the OLM path, writing
 * the whole layout by hand with FileStream writes. A first pass over the entries writes, for each
 * one, a zero-padded header record followed by the file's raw bytes, and keeps where each record
 * began. A second pass over the same entry array writes a table with one fixed-layout row per
 * entry, each row ending with that recorded start offset. A trailer then stores the entry count,
 * the table's size and offset, and the table's end offset. Failures are logged through LogDll and
 * writing carries on.
 */
using System;
using System.IO;
using System.Collections.Generic;

namespace MacMBoxExport
{
    public partial class MailboxExporter
    {
        /// <summary>
        /// Both parameters are used as plain paths; strFolderPath must not end in a separator,
        /// since each entry's relative name is cut at strFolderPath.Length + 1.
        /// </summary>
        public void CreateOLMFile(String strFolderPath, String strOLMPath)
        {
            FileStream myFile = null;
            try
            {
                // Holds the stream offset at which each entry's record begins in the first pass,
                // in entry order; the second pass reads it back by position.
                List<long> ListStartPosition = new List<long>();
                string strFilePath = String.Empty;
                // Returns files and directories alike from all subfolders, filtered by the
                // DD_Files pattern; both passes iterate this same array, so records and table rows
                // come out in the same order.
                string[] FilesInFolder = Directory.GetFileSystemEntries(strFolderPath, Resources.Resource.DD_Files, SearchOption.AllDirectories);

                // File.Create truncates any existing file, so the archive is always rebuilt from
                // offset 0.
                myFile = File.Create(strOLMPath);

                // A new byte array is already zero-filled, so this loop only rewrites zeros; the
                // 256 bytes pad the front of each record.
                byte[] bytFiller = new byte[0x0100];
                for (int index = 0; index < 0x0100; index++)
                {
                    bytFiller[index] = 0x00;
                }

                long FilePosition = 0x0100;
                // First pass: one record per entry, written sequentially with no seeking.
                foreach (string strFile in FilesInFolder)
                {
                    try
                    {
                        FileInfo objFileInfo = new FileInfo(strFile);
                        string strFileName = string.Empty;
                        // Turns the full path into a path relative to the folder, e.g. folder
                        // "C:\Exp" (6 chars) and entry "C:\Exp\Inbox\a.xml" give "Inbox\a.xml".
                        strFileName = strFile.Remove(0, strFolderPath.Length + 1);
                        // Directories get the ForwardSlash resource appended so their names differ
                        // from files of the same name.
                        if ((objFileInfo.Attributes & FileAttributes.Directory) == FileAttributes.Directory)
                        {
                            strFileName = strFileName + Resources.Resource.ForwardSlash;
                        }
                        FilePosition = FilePosition + 0x100;
                        // Captured before the 256-byte pad is written, so the stored offset points
                        // at the start of the record, not at its header fields.
                        long intCurrentStartPosition = myFile.Position;
                        ListStartPosition.Add(intCurrentStartPosition);
                        myFile.Write(bytFiller, 0, 0x100);


                        // Record layout after the pad: 20 zero bytes, 4-byte CRC, 20 zero bytes,
                        // 2-byte name length, a zero byte, the name, 2 zero bytes, size, 4 zeros,
                        // size again, 4 zeros, then the data.
                        try
                        {
                            byte[] bytFileHeader = new byte[0x014];

                            for (int index = 0; index < 0x014; index++)
                            {
                                bytFileHeader[index] = 0x00;
                            }
                            myFile.Write(bytFileHeader, 0, 0x014);
                        }
                        catch (Exception ex)
                        {
                            var str = string.Format(Resources.Resource.String, ex);
                            var str1 = LogDll.WriteErrorLog(Resources.Resource.LogDll_WriteErrorLog + str + Resources.Resource.D);
                        }

                        string strFileContent = string.Empty;

                        long lFileSize = 0;

                        // The CRC is taken over the whole file read into memory; directories have
                        // no content, so they get four zero bytes instead.
                        try
                        {
                            if ((objFileInfo.Attributes & FileAttributes.Directory) != FileAttributes.Directory)
                            {
                                byte[] AFile = File.ReadAllBytes(strFile);
                                UInt32 crcValue = Crc32.CountCrc(AFile);
                                byte[] Ctemp = new byte[4];

                                // Big-endian split, e.g. CRC 0x1A2B3C4D is written as 1A 2B 3C 4D.
                                Ctemp[0] = (byte)(crcValue >> 24 & 0xFF);
                                Ctemp[1] = (byte)(crcValue >> 16 & 0xFF);
                                Ctemp[2] = (byte)(crcValue >> 8 & 0xFF);
                                Ctemp[3] = (byte)(crcValue >> 0 & 0xFF);
                                myFile.Write(Ctemp, 0, 4);

                                lFileSize = AFile.Length;
                                strFileContent = System.Text.Encoding.UTF8.GetString(AFile);
                            }
                            else
                            {
                                byte[] bytes1 = new byte[4];
                                myFile.Write(bytes1, 0, 4);
                            }
                        }
                        catch (Exception ex)
                        {
                            var str = string.Format(Resources.Resource.String, ex);
                            var str1 = LogDll.WriteErrorLog(Resources.Resource.LogDll_WriteErrorLog + str + Resources.Resource.B);
                            // If reading or hashing fails, four zero bytes still go out so the
                            // fields after the CRC keep their offsets within the record.
                            myFile.Write(new byte[4], 0, 4);
                        }
                        byte[] bytes3 = new byte[0x14];

                        for (int index = 0; index < 0x14; index++)
                        {
                            bytes3[index] = 0x00;
                        }
                        myFile.Write(bytes3, 0, 0x14);


                        string strTemp = strFileName;

                        // Length is the UTF-8 byte count, not the character count, stored
                        // little-endian in two bytes; a 300-byte name (0x012C) is written as 2C
                        // 01, and only the low 16 bits are kept.
                        byte bLoByte = (byte)(System.Text.Encoding.UTF8.GetByteCount(strTemp) & 0xFF);
                        myFile.WriteByte(bLoByte);
                        byte bHiByte = (byte)((System.Text.Encoding.UTF8.GetByteCount(strTemp) >> 8) & 0xFF);
                        myFile.WriteByte(bHiByte);

                        byte[] bytes4 = new byte[] { 0x00 };
                        myFile.Write(bytes4, 0, 0x01);
                        // Name bytes come from the same UTF-8 encoding as the length above, so the
                        // two agree.
                        byte[] bytes = System.Text.Encoding.UTF8.GetBytes(strTemp);
                        myFile.Write(bytes, 0, bytes.Length);


                        // Only the first two bytes of this three-byte array are written, giving
                        // two zero bytes after the name.
                        byte[] bytes2 = new byte[0x03] { 0x00, 0x00, 0x00 };
                        myFile.Write(bytes2, 0, 0x02);

                        // Size as 4 big-endian bytes, e.g. 70000 (0x00011170) becomes 00 01 11 70;
                        // directories, and files whose read failed, keep size 0.
                        byte[] lsize = { (byte)((lFileSize >> 24) & 0xFF), (byte)((lFileSize >> 16) & 0xFF), (byte)((lFileSize >> 8) & 0xFF), (byte)(lFileSize & 0xFF) };
                        myFile.Write(lsize, 0, 4);

                        byte[] bytes5 = new byte[0x04];
                        myFile.Write(bytes5, 0, 0x04);

                        // The size and its zero padding are written a second time, giving two
                        // identical size fields in every record.
                        myFile.Write(lsize, 0, 4);
                        myFile.Write(bytes5, 0, 0x04);

                        // The file is read again here to append its content; directories end their
                        // record right after the size fields.
                        if ((objFileInfo.Attributes & FileAttributes.Directory) != FileAttributes.Directory)
                        {
                            byte[] bytFileData = File.ReadAllBytes(strFile);
                            myFile.Write(bytFileData, 0, bytFileData.Length);
                        }
                    }
                    catch (Exception ex)
                    {
                        var str = string.Format(Resources.Resource.String, ex);
                        var str1 = LogDll.WriteErrorLog(Resources.Resource.LogDll_WriteErrorLog + str + Resources.Resource.C);
                    }
                }

                // The table begins immediately after the last record; this offset and the table's
                // length are written into the trailer.
                long StartTableStart = myFile.Position;

                byte[] bytes1_ = new byte[0x04];
                for (int Index = 0; Index < 0x04; Index++)
                {
                    bytes1_[Index] = 0x00;
                }

                // Indexes ListStartPosition and only advances after a row is fully built, pairing
                // the nth completed row with the nth recorded record start.
                int sNumberIndex = 0;

                FilePosition = 0x100;
                // Second pass: one table row per entry, rebuilding the name, CRC and size from
                // disk rather than reusing first-pass values.
                foreach (string strFile in FilesInFolder)
                {
                    try
                    {
                        FileInfo objFileInfo = new FileInfo(strFile);
                        string strFileName = string.Empty;

                        strFileName = strFile.Remove(0, strFolderPath.Length + 1);
                        if ((objFileInfo.Attributes & FileAttributes.Directory) == FileAttributes.Directory)
                        {
                            strFileName = strFileName + Resources.Resource.ForwardSlash;
                        }
                        FilePosition = FilePosition + 0x100;
                        // Rows start with four zero bytes instead of the 256-byte pad used by
                        // records.
                        myFile.Write(bytes1_, 0, 0x04);

                        try
                        {
                            byte[] bytFileHeader = new byte[0x014];

                            for (int index = 0; index < 0x014; index++)
                            {
                                bytFileHeader[index] = 0x00;
                            }
                            myFile.Write(bytFileHeader, 0, 0x014);
                        }
                        catch (Exception ex)
                        {
                            var str = string.Format(Resources.Resource.String, ex);
                            var str1 = LogDll.WriteErrorLog(Resources.Resource.LogDll_WriteErrorLog + str + Resources.Resource.A);
                        }

                        string strFileContent = string.Empty;

                        long lFileSize = 0;

                        try
                        {
                            if ((objFileInfo.Attributes & FileAttributes.Directory) != FileAttributes.Directory)
                            {
                                byte[] AFile = File.ReadAllBytes(strFile);
                                uint crcValue = Crc32.CountCrc(AFile);
                                byte[] Ctemp = new byte[4];

                                Ctemp[0] = (byte)((crcValue >> 24) & 0xFF);
                                Ctemp[1] = (byte)((crcValue >> 16) & 0xFF);
                                Ctemp[2] = (byte)((crcValue >> 8) & 0xFF);
                                Ctemp[3] = (byte)((crcValue >> 0) & 0xFF);
                                myFile.Write(Ctemp, 0, 4);

                                lFileSize = AFile.Length;
                                strFileContent = System.Text.Encoding.UTF8.GetString(AFile);
                            }
                            else
                            {
                                byte[] bytes1 = new byte[4];
                                myFile.Write(bytes1, 0, 4);
                            }
                        }
                        catch (Exception ex)
                        {
                            var str = string.Format(Resources.Resource.String, ex);
                            var str1 = LogDll.WriteErrorLog(Resources.Resource.LogDll_WriteErrorLog + str + Resources.Resource.E);
                            myFile.Write(new byte[4], 0, 4);
                        }
                        byte[] bytes0 = new byte[0x14];
                        for (int index = 0; index < 0x14; index++)
                        {
                            bytes0[index] = 0x00;
                        }
                        myFile.Write(bytes0, 0, 0x14);

                        string strTemp = strFileName;

                        // Same little-endian UTF-8 byte-count encoding as in the record, so a row
                        // and its record carry the same name length.
                        byte bLoByte = (byte)(System.Text.Encoding.UTF8.GetByteCount(strTemp) & 0xFF);
                        myFile.WriteByte(bLoByte);
                        byte bHiByte = (byte)((System.Text.Encoding.UTF8.GetByteCount(strTemp) >> 8) & 0xFF);
                        myFile.WriteByte(bHiByte);

                        byte[] bytes5 = new byte[] { 0x00 };
                        myFile.Write(bytes5, 0, 0x01);

                        // As in the record, only two of the three zero bytes are written.
                        byte[] bytes6 = new byte[0x03] { 0x00, 0x00, 0x00 };
                        myFile.Write(bytes6, 0, 0x02);

                        // Unlike the record, the row puts 20 zero bytes between the length fields
                        // and the name itself.
                        byte[] bytes4 = new byte[0x14];
                        for (int index = 0; index < 0x14; index++)
                        {
                            bytes4[index] = 0x00;
                        }
                        myFile.Write(bytes4, 0, 0x14);

                        byte[] bytes = System.Text.Encoding.UTF8.GetBytes(strTemp);
                        myFile.Write(bytes, 0, bytes.Length);

                        byte[] bytes7 = new byte[] { 0x00, 0x00 };
                        myFile.Write(bytes7, 0, 0x02);

                        // Same big-endian size field and repeated pattern as the record, so a
                        // directory row again shows size 0.
                        byte[] lsize = { (byte)((lFileSize >> 24) & 0xFF), (byte)((lFileSize >> 16) & 0xFF), (byte)((lFileSize >> 8) & 0xFF), (byte)(lFileSize & 0xFF) };
                        myFile.Write(lsize, 0, 4);

                        byte[] bytes2 = new byte[0x04];
                        myFile.Write(bytes2, 0, 0x04);

                        myFile.Write(lsize, 0, 4);
                        myFile.Write(bytes2, 0, 0x04);

                        // Last 20-byte field of the row; only bytes 12 to 19 are filled, holding
                        // the entry's record offset.
                        byte[] bytes3 = new byte[0x14];

                        for (int Index = 0; Index < 0x14; Index++)
                        {
                            bytes3[Index] = 0x00;
                        }

                        // The 64-bit start offset is stored big-endian in bytes 12 to 19, e.g. a
                        // record at 0x1234 gives 00 00 00 00 00 00 12 34.
                        bytes3[12] = (byte)((ListStartPosition[sNumberIndex] >> 56) & 0xFF);
                        bytes3[13] = (byte)((ListStartPosition[sNumberIndex] >> 48) & 0xFF);
                        bytes3[14] = (byte)((ListStartPosition[sNumberIndex] >> 40) & 0xFF);
                        bytes3[15] = (byte)((ListStartPosition[sNumberIndex] >> 32) & 0xFF);
                        bytes3[16] = Convert.ToByte((((byte)(ListStartPosition[sNumberIndex] >> 24))) & 0xFF);
                        bytes3[17] = (byte)(((byte)(ListStartPosition[sNumberIndex] >> 16)) & 0xFF);
                        bytes3[18] = (byte)(((byte)(ListStartPosition[sNumberIndex] >> 8)) & 0xFF);
                        bytes3[19] = (byte)(((byte)(ListStartPosition[sNumberIndex]) & 0xFF));
                        myFile.Write(bytes3, 0, 0x14);

                        // Skipped when the row throws, so a failed row uses no start position.
                        sNumberIndex += 0x01;
                    }
                    catch (Exception ex)
                    {
                        var str = string.Format(Resources.Resource.String, ex);
                        var str1 = LogDll.WriteErrorLog(Resources.Resource.LogDll_WriteErrorLog + str + Resources.Resource.F);
                    }
                }


                // Marks the end of the table; the trailer stores it both as part of the table size
                // and on its own.
                long EndTableStart = myFile.Position;

                // 256 zero bytes separate the table from the trailer fields.
                byte[] bytFiller2 = new byte[0x0100];
                for (int index = 0; index < 0x0100; index++)
                {
                    bytFiller2[index] = 0x00;
                }

                try
                {
                    myFile.Write(bytFiller2, 0, bytFiller2.Length);
                }
                catch (Exception ex)
                {
                    var str = string.Format(Resources.Resource.String, ex);
                    var str1 = LogDll.WriteErrorLog(Resources.Resource.LogDll_WriteErrorLog + str + Resources.Resource.G);
                }

                // Despite its name this array is all zeros; it serves as the 4-byte zero separator
                // throughout the trailer.
                byte[] bytValueFF = new byte[0x04];
                myFile.Write(bytValueFF, 0, 4);
                // Entry count as 4 big-endian bytes, taken from ListStartPosition, so it counts
                // records whose start was recorded, e.g. 3 entries give 00 00 00 03; written
                // twice, each followed by zeros.
                byte[] bytTableSize = new byte[] { (byte)((ListStartPosition.Count >> 24) & 0xFF), (byte)((ListStartPosition.Count >> 16) & 0xFF), (byte)((ListStartPosition.Count >> 8) & 0xFF), (byte)(ListStartPosition.Count & 0xFF) };

                myFile.Write(bytTableSize, 0, 4);
                myFile.Write(bytValueFF, 0, 4);
                myFile.Write(bytTableSize, 0, 4);
                myFile.Write(bytValueFF, 0, 4);

                // Byte length of the table, e.g. table from 0x5000 to 0x5400 gives 0x400, written
                // as 8 big-endian bytes.
                long lTableSize = EndTableStart - StartTableStart;
                byte[] bytTableStartOffSet = { (byte)((lTableSize >> 56) & 0xFF), (byte)((lTableSize >> 48) & 0xFF), (byte)((lTableSize >> 40) & 0xFF), (byte)((lTableSize >> 32) & 0xFF), (byte)((lTableSize >> 24) & 0xFF), (byte)((lTableSize >> 16) & 0xFF), (byte)((lTableSize >> 8) & 0xFF), (byte)(lTableSize & 0xFF) };
                myFile.Write(bytTableStartOffSet, 0, 8);

                // Table start offset, also 8 big-endian bytes; this array is reused below for the
                // end offset.
                byte[] bytTableOffSet = { (byte)((StartTableStart >> 56) & 0xFF), (byte)((StartTableStart >> 48) & 0xFF), (byte)((StartTableStart >> 40) & 0xFF), (byte)((StartTableStart >> 32) & 0xFF), (byte)((StartTableStart >> 24) & 0xFF), (byte)((StartTableStart >> 16) & 0xFF), (byte)((StartTableStart >> 8) & 0xFF), (byte)(StartTableStart & 0xFF) };
                myFile.Write(bytTableOffSet, 0, 8);

                // Fixed 4-byte value written as-is into the trailer.
                byte[] bytValue1 = new byte[] { 0x00, 0x00, 0x09, 0x29 };
                try
                {
                    myFile.Write(bytValue1, 0, bytValue1.Length);
                }
                catch (Exception ex)
                {
                    var str = string.Format(Resources.Resource.String, ex);
                    var str1 = LogDll.WriteErrorLog(Resources.Resource.LogDll_WriteErrorLog + str + Resources.Resource.H);
                }

                myFile.Write(bytValueFF, 0, 4);
                // Overwrites the reused array in place with the table end offset before writing it
                // out.
                bytTableOffSet[0] = (byte)((EndTableStart >> 56) & 0xFF);
                bytTableOffSet[1] = (byte)((EndTableStart >> 48) & 0xFF);
                bytTableOffSet[2] = (byte)((EndTableStart >> 40) & 0xFF);
                bytTableOffSet[3] = (byte)((EndTableStart >> 32) & 0xFF);
                bytTableOffSet[4] = (byte)((EndTableStart >> 24) & 0xFF);
                bytTableOffSet[5] = (byte)((EndTableStart >> 16) & 0xFF);
                bytTableOffSet[6] = (byte)((EndTableStart >> 8) & 0xFF);
                bytTableOffSet[7] = (byte)((EndTableStart) & 0xFF);
                myFile.Write(bytTableOffSet, 0, 8);

                // Single fixed byte between the end offset and the closing fields.
                myFile.WriteByte(0x0A);

                myFile.Write(bytValueFF, 0, 4);

                byte[] bytValue2 = new byte[] { 0x00, 0x00, 0x00, 0x08 };
                try
                {
                    myFile.Write(bytValue2, 0, bytValue2.Length);
                }
                catch (Exception ex)
                {
                    var str = string.Format(Resources.Resource.String, ex);
                    var str1 = LogDll.WriteErrorLog(Resources.Resource.LogDll_WriteErrorLog + str + Resources.Resource.I);
                }

                // Four 0xFF bytes close the trailer and are the last bytes of the file.
                byte[] bytValue3 = new byte[] { 0xFF, 0xFF, 0xFF, 0xFF };
                try
                {
                    myFile.Write(bytValue3, 0, bytValue3.Length);
                }
                catch (Exception ex)
                {
                    var str = string.Format(Resources.Resource.String, ex);
                    var str1 = LogDll.WriteErrorLog(Resources.Resource.LogDll_WriteErrorLog + str + Resources.Resource.K);
                }

                // Closes on the success path; the finally block also closes, covering the paths
                // where an exception skipped this line.
                myFile.Close();
            }
            catch (Exception ex)
            {
                // Anything not caught by an inner handler, such as failing to list the folder or
                // create the output, ends the export here after being logged, with no exception
                // reaching the caller.
                var str = string.Format(Resources.Resource.String, ex);
                var str1 = LogDll.WriteErrorLog(Resources.Resource.LogDll_WriteErrorLog + str + Resources.Resource.J);
            }
            finally
            {
                // Null only when the failure happened before File.Create returned, in which case
                // there is nothing to close.
                if (myFile != null)
                {
                    myFile.Close();
                }
            }
        }
    }
}
