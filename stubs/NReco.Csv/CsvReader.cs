// Stand-in for NReco.Csv's CsvReader (not served here): the reader that MailboxExporter.28 readCSV
// calls, handing on to CsvHelper. The caller gives the header line the file must start with.
using System.IO;
using System.Linq;

namespace NReco.Csv
{
    public class CsvReader
    {
        readonly CsvHelper.CsvReader reader;

        public CsvReader(TextReader textReader, string header)
        {
            reader = CsvHelper.CsvReader.Create(textReader);
            reader.ReadHeader();
            if (reader.Headers?.SequenceEqual(header.Split(',')) != true)
                throw new InvalidDataException("The CSV file does not start with the header " + header);
        }

        public bool Read() => reader.Read();

        public string this[int i] => reader.GetString(i);
    }
}
