// Stand-in for SQL Server (see Program.cs): carries out the T-SQL of this project's scripts and
// code in SQLite: GO batches, CREATE TABLE with IDENTITY, CREATE PROCEDURE with defaults and
// OUTPUT, procedure calls, sp_executesql, SELECT @x = ..., ISNULL, SCOPE_IDENTITY and CHARINDEX.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.RegularExpressions;
using Microsoft.Data.Sqlite;

namespace SqlServerStandIn
{
    /// <summary>A SQL Server error, sent to the client as an ERROR token.</summary>
    public class SqlError : Exception
    {
        public readonly int Number;

        public SqlError(int number, string message) : base(message)
        {
            Number = number;
        }
    }

    /// <summary>A parameter of an RPC call; Kind and Value are set again for output ones.</summary>
    public class Argument
    {
        public string Name;
        public object Value;
        public bool Output;
        public bool IsDefault;
        public string Kind = "nvarchar";
    }

    public class Engine
    {
        private const RegexOptions Options = RegexOptions.IgnoreCase | RegexOptions.Singleline;
        private static readonly Regex CreateProcedure = new Regex(@"^\s*CREATE\s+PROC(?:EDURE)?\s+(?:\[?dbo\]?\.)?\[?(\w+)\]?(.*?)\bAS\b(.*)$", Options);
        /// <summary>
        /// A default must be a bare number or NULL; a quoted default does not match, so the
        /// parameter counts as required, where SQL Server accepts any constant default.
        /// </summary>
        private static readonly Regex ParameterDeclaration = new Regex(@"@(\w+)\s+(\w+(?:\s*\([^)]*\))?)(?:\s*=\s*([-\w]+))?(\s+OUT(?:PUT)?)?", Options);
        private static readonly Regex Assignment = new Regex(@"^\s*SELECT\s+@(\w+)\s*=(.*)$", Options);
        /// <summary>
        /// The seed and increment of IDENTITY are dropped: AUTOINCREMENT numbers from 1 by 1, where
        /// SQL Server starts at the seed and steps by the increment.
        /// </summary>
        private static readonly Regex Identity = new Regex(@"\bint\s+IDENTITY\s*\(\s*\d+\s*,\s*\d+\s*\)(\s+NOT\s+NULL)?\s+PRIMARY\s+KEY", Options);
        private static readonly Regex Token = new Regex(@"--[^\n]*|'(?:[^']|'')*'|@\w+|\bISNULL\s*\(|\bSCOPE_IDENTITY\s*\(\s*\)", Options);
        private static readonly Regex Statement = new Regex(@"(?:--[^\n]*|'(?:[^']|'')*'|[^;'])+", Options);

        private readonly SqliteConnection connection = new SqliteConnection("Data Source=:memory:");
        private readonly Dictionary<string, Match> procedures = new Dictionary<string, Match>(StringComparer.OrdinalIgnoreCase);

        public Engine()
        {
            connection.Open();
            // CHARINDEX gives 0 when either argument is null and always ignores case, where SQL
            // Server gives NULL and compares by collation.
            connection.CreateFunction("CHARINDEX", (string find, string within) =>
                find == null || within == null ? 0 : within.IndexOf(find, StringComparison.OrdinalIgnoreCase) + 1);
        }

        public static Dictionary<string, object> NewVariables()
        {
            return new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
        }

        public void RunScript(string script)
        {
            foreach (string batch in Regex.Split(script, @"^\s*GO\s*$", RegexOptions.Multiline | RegexOptions.IgnoreCase))
            {
                RunBatch(batch, NewVariables(), null);
            }
        }

        /// <summary>Runs a CREATE PROCEDURE, or statements separated by semicolons.</summary>
        public void RunBatch(string sql, Dictionary<string, object> variables, TdsSession session)
        {
            Match procedure = CreateProcedure.Match(sql);
            if (procedure.Success)
            {
                procedures[procedure.Groups[1].Value] = procedure;
                return;
            }
            foreach (Match statement in Statement.Matches(sql))
            {
                if (statement.Value.Trim().Length > 0) RunStatement(statement.Value, variables, session);
            }
        }

        /// <summary>
        /// Calls a procedure: the declared parameters take their defaults, then the arguments
        /// that are not sent as default; output arguments get their values back.
        /// </summary>
        public void Call(string name, List<Argument> arguments, TdsSession session)
        {
            Dictionary<string, object> variables = NewVariables();
            if (name == "sp_executesql")
            {
                // The parameter declaration string in arguments[1] is not read, and values are not
                // converted to the declared types, unlike SQL Server, which checks the values
                // against that declaration.
                for (int i = 2; i < arguments.Count; i++) variables[arguments[i].Name] = arguments[i].Value;
                RunBatch((string)arguments[0].Value, variables, session);
                return;
            }

            Match procedure;
            if (!procedures.TryGetValue(name, out procedure))
            {
                throw new SqlError(2812, "Could not find stored procedure '" + name + "'.");
            }
            Dictionary<string, string> types = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            List<string> required = new List<string>();
            foreach (Match declaration in ParameterDeclaration.Matches(procedure.Groups[2].Value))
            {
                string parameter = declaration.Groups[1].Value;
                types[parameter] = declaration.Groups[2].Value;
                variables[parameter] = Literal(declaration.Groups[3].Value);
                if (!declaration.Groups[3].Success) required.Add(parameter);
            }
            foreach (Argument argument in arguments)
            {
                if (!types.ContainsKey(argument.Name))
                {
                    throw new SqlError(8145, "@" + argument.Name + " is not a parameter for procedure " + name + ".");
                }
                required.Remove(argument.Name);
                if (!argument.IsDefault) variables[argument.Name] = Coerce(argument.Value, Kind(types[argument.Name]));
            }
            if (required.Count > 0)
            {
                throw new SqlError(201, "Procedure or function '" + name + "' expects parameter '@" + required[0] + "', which was not supplied.");
            }

            RunBatch(procedure.Groups[3].Value, variables, session);
            foreach (Argument argument in arguments)
            {
                argument.Kind = Kind(types[argument.Name]);
                argument.Value = variables[argument.Name];
            }
        }

        private void RunStatement(string statement, Dictionary<string, object> variables, TdsSession session)
        {
            Match assignment = Assignment.Match(statement);
            SqliteCommand command = connection.CreateCommand();
            string sql = assignment.Success ? "SELECT " + assignment.Groups[2].Value : statement;
            command.CommandText = Identity.Replace(Token.Replace(sql, token => Translate(token.Value, command, variables)),
                "INTEGER PRIMARY KEY AUTOINCREMENT");

            using (SqliteDataReader reader = command.ExecuteReader())
            {
                if (assignment.Success)
                {
                    if (reader.Read()) variables[assignment.Groups[1].Value] = reader.GetValue(0);
                    return;
                }
                if (reader.FieldCount == 0)
                {
                    if (session != null) session.Count(reader.RecordsAffected);
                    return;
                }

                List<object[]> rows = new List<object[]>();
                List<string> names = new List<string>();
                List<string> kinds = new List<string>();
                while (reader.Read())
                {
                    object[] row = new object[reader.FieldCount];
                    reader.GetValues(row);
                    rows.Add(row);
                    for (int i = kinds.Count; i < reader.FieldCount; i++) kinds.Add(Kind(reader.GetDataTypeName(i)));
                }
                for (int i = 0; i < reader.FieldCount; i++)
                {
                    names.Add(reader.GetName(i));
                    if (kinds.Count <= i) kinds.Add(Kind(reader.GetDataTypeName(i)));
                }
                if (session != null) session.Rows(names, kinds, rows);
            }
        }

        /// <summary>
        /// T-SQL to SQLite, a token at a time: variables become parameters, ISNULL and
        /// SCOPE_IDENTITY take their SQLite names; comments and string literals stay.
        /// </summary>
        private static string Translate(string token, SqliteCommand command, Dictionary<string, object> variables)
        {
            if (token.StartsWith("@"))
            {
                object value;
                if (!variables.TryGetValue(token.Substring(1), out value))
                {
                    throw new SqlError(137, "Must declare the scalar variable \"" + token + "\".");
                }
                string name = token.ToLowerInvariant();
                if (!command.Parameters.Contains(name)) command.Parameters.AddWithValue(name, value);
                return name;
            }
            if (token.StartsWith("'") || token.StartsWith("--")) return token;
            return token.StartsWith("ISNULL", StringComparison.OrdinalIgnoreCase) ? "IFNULL(" : "last_insert_rowid()";
        }

        /// <summary>The TDS type that a declared SQL type is sent as.</summary>
        private static string Kind(string declared)
        {
            string type = declared.ToLowerInvariant();
            if (type.Contains("int")) return "int";
            if (type.Contains("bit")) return "bit";
            if (type.Contains("date")) return "datetime";
            return "nvarchar";
        }

        private static object Coerce(object value, string kind)
        {
            string text = value as string;
            if (text != null && (kind == "int" || kind == "bit"))
            {
                long number;
                if (!long.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out number))
                {
                    throw new SqlError(8114, "Error converting data type nvarchar to " + kind + ".");
                }
                return number;
            }
            return value;
        }

        private static object Literal(string text)
        {
            if (text.Length == 0 || text.Equals("NULL", StringComparison.OrdinalIgnoreCase)) return DBNull.Value;
            return long.Parse(text, CultureInfo.InvariantCulture);
        }
    }
}
