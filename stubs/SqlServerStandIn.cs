// Stand-in for SQL Server, which can't be had here: an ADO.NET provider that hands the service's
// T-SQL to MariaDB through MySqlConnector. `Exec [dbo].[proc] @A = 1, @B = 'x'` becomes a CALL of the
// MariaDB procedure of that name, with every declared parameter in order (matched by name without
// regard to case, NULL where not sent) and the values passed as command parameters; any other
// statement goes through as it is. Inside @SearchBy texts, GETDATE(), DATEPART(Year, x), DATEADD(Year, n, d)
// and 'text'+NCHAR(n)+'text' are turned into what MariaDB means by them.
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;
using MySqlConnector;

namespace SqlServerStandIn
{
    public sealed class StandInFactory : DbProviderFactory
    {
        public static readonly StandInFactory Instance = new StandInFactory();

        public override DbConnection CreateConnection()
        {
            return new MySqlConnection();
        }

        public override DbCommand CreateCommand()
        {
            return new StandInCommand();
        }

        public override DbDataAdapter CreateDataAdapter()
        {
            return new StandInDataAdapter();
        }
    }

    public sealed class StandInDataAdapter : DbDataAdapter
    {
    }

    public sealed class StandInCommand : DbCommand
    {
        private static readonly Regex Exec = new Regex(@"^\s*exec\s+(?:\[?dbo\]?\.)?\[?(\w+)\]?(.*)$", RegexOptions.IgnoreCase | RegexOptions.Singleline);
        private static readonly Regex Argument = new Regex(@"\G[\s,]*@(\w+)\s*=\s*(?:'((?:[^']|'')*)'|([-+]?[0-9.]+))", RegexOptions.Singleline);
        private const string Literal = @"'(?:[^']|'')*'";
        private const string ChainLink = @"\s*\+\s*(?:NCHAR\(\d+\)|" + Literal + ")";
        private static readonly Regex NCharChain = new Regex(Literal + "(?:" + ChainLink + @")*\s*\+\s*NCHAR\(\d+\)(?:" + ChainLink + ")*", RegexOptions.IgnoreCase);
        private static readonly Regex ChainPart = new Regex(@"NCHAR\((\d+)\)|'((?:[^']|'')*)'", RegexOptions.IgnoreCase);
        private static readonly Regex DateFunction = new Regex(@"\G(?<![\w.])(GETDATE|DATEPART|DATEADD)\s*\(", RegexOptions.IgnoreCase);

        private readonly MySqlCommand inner = new MySqlCommand();

        public override string CommandText { get; set; }
        public override int CommandTimeout { get { return inner.CommandTimeout; } set { inner.CommandTimeout = value; } }
        /// <summary>
        /// Stored but never read: Translate treats every text alike, whereas SqlCommand with
        /// CommandType.StoredProcedure calls the procedure named by CommandText.
        /// </summary>
        public override CommandType CommandType { get; set; }
        public override bool DesignTimeVisible { get; set; }
        public override UpdateRowSource UpdatedRowSource { get; set; }
        protected override DbConnection DbConnection { get { return inner.Connection; } set { inner.Connection = (MySqlConnection)value; } }
        protected override DbParameterCollection DbParameterCollection { get { return inner.Parameters; } }
        protected override DbTransaction DbTransaction { get { return inner.Transaction; } set { inner.Transaction = (MySqlTransaction)value; } }

        public override void Cancel()
        {
            inner.Cancel();
        }

        /// <summary>
        /// An empty body here, whereas SqlCommand.Prepare prepares the command on the server; this
        /// stub prepares only the CALL it builds inside Translate.
        /// </summary>
        public override void Prepare()
        {
        }

        protected override DbParameter CreateDbParameter()
        {
            return inner.CreateParameter();
        }

        protected override DbDataReader ExecuteDbDataReader(CommandBehavior behavior)
        {
            Translate();
            return inner.ExecuteReader(behavior);
        }

        public override int ExecuteNonQuery()
        {
            Translate();
            return inner.ExecuteNonQuery();
        }

        public override object ExecuteScalar()
        {
            Translate();
            return inner.ExecuteScalar();
        }

        private void Translate()
        {
            inner.Parameters.Clear();
            Match exec = Exec.Match(CommandText);
            if (!exec.Success)
            {
                inner.CommandText = CommandText;
                return;
            }

            Dictionary<string, object> sent = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
            string rest = exec.Groups[2].Value;
            int at = 0;
            for (Match m = Argument.Match(rest); m.Success; m = Argument.Match(rest, at))
            {
                object value = m.Groups[2].Success ? (object)m.Groups[2].Value.Replace("''", "'") : Number(m.Groups[3].Value);
                sent[m.Groups[1].Value] = m.Groups[1].Value.Equals("SearchBy", StringComparison.OrdinalIgnoreCase) ? SearchBy((string)value) : value;
                at = m.Index + m.Length;
            }
            // Only @name = 'text' and @name = number arguments are read here. Positional
            // arguments, variables and other forms that SQL Server accepts throw
            // ArgumentException.
            if (rest.Substring(at).Trim().Length > 0)
                throw new ArgumentException("Exec arguments not understood: " + rest.Substring(at));

            StringBuilder call = new StringBuilder("CALL `").Append(exec.Groups[1].Value).Append("`(");
            List<string> declared = DeclaredParameters(exec.Groups[1].Value);
            for (int i = 0; i < declared.Count; i++)
            {
                object value;
                call.Append(i == 0 ? "@p" : ", @p").Append(i);
                // A declared parameter that was not sent gets NULL here, whereas SQL Server uses
                // the parameter's declared default or raises an error when it has none.
                inner.Parameters.AddWithValue("@p" + i, sent.TryGetValue(declared[i], out value) ? value : DBNull.Value);
            }
            inner.CommandText = call.Append(')').ToString();
            // Prepared on the server, so the values arrive as sent: MySqlConnector's text protocol would
            // double each backslash, which MariaDB keeps under NO_BACKSLASH_ESCAPES.
            inner.Prepare();
        }

        // A T-SQL WHERE fragment in MariaDB's terms: each 'a'+NCHAR(n)+'b' chain becomes the one literal it
        // spells, and the date functions become YEAR, DATE_ADD and NOW.
        private static string SearchBy(string text)
        {
            text = NCharChain.Replace(text, chain =>
            {
                StringBuilder value = new StringBuilder();
                foreach (Match part in ChainPart.Matches(chain.Value))
                    value.Append(part.Groups[1].Success ? ((char)int.Parse(part.Groups[1].Value)).ToString() : part.Groups[2].Value.Replace("''", "'"));
                return "'" + value.Replace("'", "''") + "'";
            });
            return DateFunctions(text);
        }

        private static string DateFunctions(string text)
        {
            StringBuilder result = new StringBuilder();
            int i = 0;
            while (i < text.Length)
            {
                Match function = DateFunction.Match(text, i);
                if (text[i] == '\'')
                {
                    int end = text.IndexOf('\'', i + 1);
                    while (end >= 0 && end + 1 < text.Length && text[end + 1] == '\'')
                        end = text.IndexOf('\'', end + 2);
                    end = end < 0 ? text.Length : end + 1;
                    result.Append(text, i, end - i);
                    i = end;
                }
                else if (function.Success)
                {
                    List<string> args = new List<string>();
                    i = Arguments(text, function.Index + function.Length, args);
                    string name = function.Groups[1].Value.ToUpperInvariant();
                    // Only the Year part is rewritten; DATEPART or DATEADD with another part, such
                    // as Month, is copied as written, though SQL Server accepts those.
                    bool year = args.Count > 1 && args[0].Trim().Equals("Year", StringComparison.OrdinalIgnoreCase);
                    if (name == "GETDATE")
                        result.Append("NOW()");
                    else if (name == "DATEPART" && year)
                        result.Append("YEAR(").Append(DateFunctions(args[1])).Append(')');
                    else if (name == "DATEADD" && year && args.Count == 3)
                        result.Append("DATE_ADD(").Append(DateFunctions(args[2])).Append(", INTERVAL (").Append(DateFunctions(args[1])).Append(") YEAR)");
                    else
                        result.Append(text, function.Index, i - function.Index);
                }
                else
                    result.Append(text[i++]);
            }
            return result.ToString();
        }

        // Splits the arguments of a call at the commas outside parentheses and quotes; answers the
        // position after the closing parenthesis.
        private static int Arguments(string text, int start, List<string> args)
        {
            int depth = 0, from = start;
            bool quoted = false;
            for (int i = start; i < text.Length; i++)
            {
                char c = text[i];
                if (c == '\'')
                    quoted = !quoted;
                else if (quoted)
                    continue;
                else if (c == '(')
                    depth++;
                else if (c == ',' && depth == 0)
                {
                    args.Add(text.Substring(from, i - from));
                    from = i + 1;
                }
                else if (c == ')' && depth-- == 0)
                {
                    if (i > from || args.Count > 0)
                        args.Add(text.Substring(from, i - from));
                    return i + 1;
                }
            }
            throw new ArgumentException("Unclosed call in: " + text);
        }

        private static object Number(string text)
        {
            if (text.IndexOf('.') >= 0)
                return decimal.Parse(text, CultureInfo.InvariantCulture);
            return long.Parse(text, CultureInfo.InvariantCulture);
        }

        private List<string> DeclaredParameters(string procedure)
        {
            List<string> names = new List<string>();
            using (MySqlCommand query = new MySqlCommand("SELECT PARAMETER_NAME FROM information_schema.PARAMETERS WHERE SPECIFIC_SCHEMA = DATABASE() AND SPECIFIC_NAME = @name AND ROUTINE_TYPE = 'PROCEDURE' ORDER BY ORDINAL_POSITION", inner.Connection, inner.Transaction))
            {
                query.Parameters.AddWithValue("@name", procedure);
                using (MySqlDataReader reader = query.ExecuteReader())
                {
                    while (reader.Read())
                        names.Add(reader.GetString(0));
                }
            }
            return names;
        }
    }
}
