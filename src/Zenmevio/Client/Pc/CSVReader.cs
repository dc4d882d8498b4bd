using System;
using System.Collections;
using System.IO;
using System.Text;

namespace Zenmevio.Client.Pc
{
    /// <summary>
    /// Splits CSV text into string arrays one record at a time. A quoted field may run across
    /// several physical lines.
    /// </summary>
    public class CSVReader
    {

        public const char DEFAULT_SEPARATOR = ',';
        public const char DEFAULT_QUOTE_CHARACTER = '"';
        public const int DEFAULT_SKIP_LINES = 0;

        private StreamReader br;
        private char separator;
        private char quotechar;
        private bool hasNext = true;
        private int skipLines;
        private bool linesSkiped;

        /// <summary>
        /// Constructor with default separator (CSVReader.DEFAULT_SEPARATOR), default quote character (CSVReader.DEFAULT_QUOTE_CHARACTER).
        /// </summary>
        /// <param name="reader">the reader to an underlying CSV source.</param>
        public CSVReader(StreamReader reader)
            : this(reader, DEFAULT_SEPARATOR)
        { }

        /// <summary>
        /// Constructor with default quote character (CSVReader.DEFAULT_QUOTE_CHARACTER) and default line
        /// number to skip for start reading (CSVReader.DEFAULT_SKIP_LINES).
        /// </summary>
        /// <param name="reader">the reader to an underlying CSV source.</param>
        /// <param name="separator">the delimiter to use for separating entries.</param>
        public CSVReader(StreamReader reader, char separator)
            : this(reader, separator, DEFAULT_QUOTE_CHARACTER)
        { }

        /// <summary>
        /// Constructor with default line number to skip for start reading
        /// (CSVReader.DEFAULT_SKIP_LINES).
        /// </summary>
        /// <param name="reader">the reader to an underlying CSV source.</param>
        /// <param name="separator">the delimiter to use for separating entries.</param>
        /// <param name="quotechar">the character to use for quoted elements.</param>
        public CSVReader(StreamReader reader, char separator, char quotechar)
            : this(reader, separator, quotechar, 0)
        { }

        /// <summary>
        /// Constructor with all parameters.
        /// </summary>
        /// <param name="reader">the reader to an underlying CSV source.</param>
        /// <param name="separator">the delimiter to use for separating entries.</param>
        /// <param name="quotechar">the character to use for quoted elements.</param>
        /// <param name="line">the line number to skip for start reading.</param>
        public CSVReader(StreamReader reader, char separator, char quotechar, int line)
        {
            // This reads from the passed reader's base stream through a fresh reader, so anything
            // the passed reader has already buffered is not seen here. Closing this reader also
            // closes that shared stream.
            this.br = new StreamReader(reader.BaseStream, reader.CurrentEncoding);
            this.separator = separator;
            this.quotechar = quotechar;
            this.skipLines = line;
        }

        /// <summary>
        /// Reads the entire file into a List with each element being a string[] of tokens.
        /// </summary>
        /// <returns>a List of string[], with each comma-separated element as a separate entry.</returns>		
        public ArrayList readAll()
        {

            ArrayList allElements = new ArrayList();
            // hasNext turns false only after ReadLine returns null, so the last pass of this loop
            // gets a null and adds nothing.
            while (hasNext)
            {
                string[] nextLineAsTokens = readNext();
                if (nextLineAsTokens != null)
                    allElements.Add(nextLineAsTokens);
            }
            return allElements;

        }

        /// <summary>
        /// Reads the next line from the buffer and converts to a string array.
        /// </summary>
        /// <returns>a string array with each comma-separated element as a separate entry.</returns>		
        public string[] readNext()
        {

            string nextLine = getNextLine();
            // getNextLine clears hasNext at end of input, so the caller gets null instead of an
            // empty record.
            return hasNext ? parseLine(nextLine) : null;
        }


        /// <summary>
        /// Returns the next line from the buffer.
        /// 
        /// </summary>
        /// <returns>the next line from the buffer.</returns>
        private string getNextLine()
        {
            // Leading lines are skipped only once, on the first read. The skipLines count is
            // consumed by whichever of readNext or readAll runs first.
            if (!this.linesSkiped)
            {
                for (int i = 0; i < skipLines; i++)
                {
                    br.ReadLine();
                }
                this.linesSkiped = true;
            }
            string nextLine = br.ReadLine();
            if (nextLine == null)
            {
                hasNext = false;
            }
            // Once the end has been reached, this keeps returning null, even if more data appears
            // later.
            return hasNext ? nextLine : null;
        }


        /// <summary>
        /// Parses an incoming String and returns an array of elements.
        /// </summary>
        /// <param name="nextLine">nextLine the string to parse</param>
        /// <returns>the comma-tokenized list of elements, or null if nextLine is null</returns>
        private string[] parseLine(String nextLine)
        {

            if (nextLine == null)
            {
                return null;
            }

            ArrayList tokensOnThisLine = new ArrayList();
            StringBuilder sb = new StringBuilder();
            bool inQuotes = false;
            do
            {
                // An open quote at the end of a line means the field continues on the next
                // physical line. The line break that ReadLine removed is put back into the token.
                if (inQuotes)
                {
                    // continuing a quoted section, reappend newline
                    sb.Append("\n");
                    nextLine = getNextLine();
                    // The file ended inside an open quote. The text gathered so far becomes the
                    // last token, and the quote is left unclosed.
                    if (nextLine == null)
                        break;
                }
                for (int i = 0; i < nextLine.Length; i++)
                {

                    char c = nextLine[i];
                    if (c == quotechar)
                    {
                        // this gets complex... the quote may end a quoted block, or escape another quote.
                        // do a 1-char lookahead:
                        if (inQuotes  // we are in quotes, therefore there can be escaped quotes in here.
                            && nextLine.Length > (i + 1)  // there is indeed another character to check.
                            && nextLine[i + 1] == quotechar)
                        { // ..and that char. is a quote also.

                            // we have two quote chars in a row == one quote char, so consume them both and
                            // put one on the token. we do *not* exit the quoted text.
                            sb.Append(nextLine[i + 1]);
                            i++;
                        }
                        else
                        {
                            // A quote at a field boundary only opens or closes quoting and is
                            // dropped. One inside a field is also kept as a literal, so
                            // a,bc"d"ef,g gives the token bc"d"ef.
                            inQuotes = !inQuotes;
                            // the tricky case of an embedded quote in the middle: a,bc"d"ef,g
                            if (i > 2 //not on the begining of the line
                                && nextLine[i - 1] != this.separator //not at the begining of an escape sequence 
                                && nextLine.Length > (i + 1) &&
                                nextLine[i + 1] != this.separator //not at the	end of an escape sequence
                            )
                            {

                                sb.Append(c);
                            }
                        }
                    }
                    else if (c == separator && !inQuotes)
                    {
                        tokensOnThisLine.Add(sb.ToString());
                        // Separators count only outside quotes. "a,b",c therefore gives two
                        // tokens: a,b and c.
                        sb = new StringBuilder(); // start work on next token
                    }
                    else
                    {
                        sb.Append(c);
                    }
                }
            } while (inQuotes);
            // The last token is added even when it is empty, so a line ending in a separator gives
            // a trailing "" and an empty line gives one "".
            tokensOnThisLine.Add(sb.ToString());
            return (string[])tokensOnThisLine.ToArray(typeof(string));

        }

        /// <summary>
        /// Close the underlying reader.
        /// </summary>
        public void close()
        {
            this.br.Close();
        }

        /// <summary>
        /// Copies a collection into a new array whose element type matches the objects array. The
        /// result is also written into objects when that array is large enough, but the new array
        /// is what gets returned.
        /// </summary>
        public static object[] ToArray(ICollection c, object[] objects)
        {
            int i = 0;
            Type type = objects.GetType().GetElementType();
            object[] returnThis = (object[])System.Array.CreateInstance(type, c.Count);

            IEnumerator it = c.GetEnumerator();
            while (it.MoveNext())
            {
                returnThis[i++] = it.Current;
            }

            if (objects.Length >= c.Count)
            {
                returnThis.CopyTo(objects, 0);
            }

            return returnThis;
        }
    }
}
