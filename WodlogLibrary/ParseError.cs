/*
 * Holds a report line that the parser could not read, together with its line number and a German
 * message, and formats the three for display.
 */
using System;

namespace WodlogLibrary
{
    /// <summary>
    /// A line of a report text that could not be read.
    /// </summary>
    public class ParseError
    {
        #region Construction
        /// <summary>
        /// The parser passes line number 0 and an empty line when a text has no round at all.
        /// </summary>
        public ParseError(int lineNumber, string line, string message)
        {
            LineNumber = lineNumber;
            Line = line;
            Message = message;
        }
        #endregion Construction

        #region Properties
        public int LineNumber { get; private set; }
        public string Line { get; private set; }
        public string Message { get; private set; }
        #endregion Properties

        #region Methods
        public override string ToString()
        {
            return String.Format("Zeile {0}: \"{1}\": {2}", LineNumber, Line, Message);
        }
        #endregion Methods
    }
}
