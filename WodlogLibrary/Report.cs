using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;

namespace WodlogLibrary
{
    /// <summary>
    /// The combat report of one dungeon run, filled level by level from the
    /// texts pasted into it.
    /// </summary>
    public class Report
    {
        #region Fields
        private static readonly Regex IdentifierPattern = new Regex(@"^\d{2}\.\d{2}\.\d{4} \d{2}:\d{2} - .+$", RegexOptions.Multiline);
        private readonly List<string> _texts = new List<string>();
        private string _identifier;
        #endregion Fields

        #region Construction
        private Report()
        {
            Records = new List<Record>();
            HeroFactory = new HeroFactory();
        }

        /// <summary>
        /// A new, empty report for the text, with the text's identifier.
        /// </summary>
        public static Report New(string text)
        {
            Report report = new Report();
            string identifier;
            report.ParseHeader(text, out identifier);
            return report;
        }
        #endregion Construction

        #region Properties
        public IList<Record> Records { get; private set; }
        public HeroFactory HeroFactory { get; private set; }
        #endregion Properties

        #region Methods
        /// <summary>
        /// Reads the identifier (date, time and dungeon) of a report text.
        /// A report without an identifier takes it.
        /// </summary>
        /// <param name="text">Pasted report text.</param>
        /// <param name="identifier">The text's identifier, null where it has none.</param>
        /// <returns>True when the text belongs to this report.</returns>
        public bool ParseHeader(string text, out string identifier)
        {
            Match match = IdentifierPattern.Match(text);
            identifier = match.Success ? match.Value.Trim() : null;
            if (_identifier == null)
            {
                _identifier = identifier;
                return true;
            }
            return _identifier == identifier;
        }

        /// <summary>
        /// Adds the records of a report text.
        /// </summary>
        /// <param name="text">Pasted report text.</param>
        /// <param name="errors">The lines that could not be read.</param>
        public void Parse(string text, out ParseError[] errors)
        {
            _texts.Add(text);
            errors = new ReportParser(this).Parse(text);
        }

        /// <summary>
        /// Writes the report's texts; the stream stays open.
        /// </summary>
        public void Save(Stream stream)
        {
            using (BinaryWriter writer = new BinaryWriter(stream, Encoding.UTF8, true))
            {
                writer.Write(_texts.Count);
                foreach (string text in _texts)
                {
                    writer.Write(text);
                }
            }
        }

        /// <summary>
        /// Reads a report that Save wrote, parsing its texts again.
        /// </summary>
        public static Report Open(Stream stream)
        {
            Report report = new Report();
            using (BinaryReader reader = new BinaryReader(stream, Encoding.UTF8, true))
            {
                int count = reader.ReadInt32();
                for (int i = 0; i < count; i++)
                {
                    string text = reader.ReadString();
                    string identifier;
                    ParseError[] errors;
                    report.ParseHeader(text, out identifier);
                    report.Parse(text, out errors);
                }
            }
            return report;
        }

        /// <summary>
        /// The report's identifier.
        /// </summary>
        public override string ToString()
        {
            return _identifier ?? String.Empty;
        }
        #endregion Methods
    }
}
