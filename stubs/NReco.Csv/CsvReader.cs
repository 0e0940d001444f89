// Stand-in for NReco.Csv's CsvReader (not served here): the reader that MailboxExporter.HtmlPageEwsFolderPstCreate readCSV
// calls, handing on to CsvHelper. Every line is a record, the header line too; fields are split at the delimiter.
using System.IO;

namespace NReco.Csv
{
    public class CsvReader
    {
        readonly CsvHelper.CsvReader reader;

        public CsvReader(TextReader textReader, string delimiter) =>
            reader = CsvHelper.CsvReader.Create(textReader, new CsvHelper.CsvReaderOptions { Separator = delimiter[0], HasHeader = false });

        public bool Read() => reader.Read();

        public string this[int i] => reader.GetString(i);
    }
}
