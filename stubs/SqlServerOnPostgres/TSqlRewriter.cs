// Stand-in for SQL Server: rewrites the few T-SQL forms that PostgreSQL does not accept.
using System;
using System.Collections.Generic;
using System.Text;

namespace SqlServerOnPostgres
{
    /// <summary>
    /// Rewrites T-SQL text for PostgreSQL: [name] to name, SELECT TOP n to LIMIT n,
    /// CONVERT(type, expr) to CAST(expr AS type), AS 'alias' to AS "alias",
    /// and DATEADD's datepart word to a text literal. Nothing else is changed.
    /// </summary>
    public static class TSqlRewriter
    {
        enum Kind { Space, Comment, Str, Ident, Word, Number, Punct, Group, Raw }

        sealed class Node
        {
            public Kind Kind;
            public string Text;
            public List<Node> Children;   // for Group
            public bool Closed;           // for Group: has its ')'
            public Node(Kind kind, string text) { Kind = kind; Text = text; }
        }

        /// <summary>Rewrites <paramref name="sql"/>. A <c>@name</c> placeholder takes the exact spelling
        /// of the matching name (compared ignoring case) in <paramref name="parameterNames"/>, or becomes
        /// NULL when that name is in <paramref name="nullNames"/>.</summary>
        public static string Rewrite(string sql, IEnumerable<string> parameterNames = null, ICollection<string> nullNames = null)
        {
            if (string.IsNullOrEmpty(sql)) return sql;
            Dictionary<string, string> names = null;
            if (parameterNames != null)
            {
                names = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                foreach (var n in parameterNames)
                    if (!string.IsNullOrEmpty(n) && !names.ContainsKey(n))
                        names.Add(n, nullNames != null && nullNames.Contains(n) ? "NULL" : "@" + n);
            }
            var top = Parse(Tokenize(sql, names));
            Process(top);
            var sb = new StringBuilder(sql.Length + 16);
            Write(top, sb);
            return sb.ToString();
        }

        // ---- tokenizer ----

        static List<Node> Tokenize(string s, Dictionary<string, string> names)
        {
            var list = new List<Node>();
            int i = 0, n = s.Length;
            while (i < n)
            {
                char c = s[i];
                int start = i;
                if (char.IsWhiteSpace(c))
                {
                    while (i < n && char.IsWhiteSpace(s[i])) i++;
                    list.Add(new Node(Kind.Space, s.Substring(start, i - start)));
                }
                else if (c == '-' && i + 1 < n && s[i + 1] == '-')
                {
                    while (i < n && s[i] != '\n') i++;
                    list.Add(new Node(Kind.Comment, s.Substring(start, i - start)));
                }
                else if (c == '/' && i + 1 < n && s[i + 1] == '*')
                {
                    int end = s.IndexOf("*/", i + 2, StringComparison.Ordinal);
                    i = end < 0 ? n : end + 2;
                    list.Add(new Node(Kind.Comment, s.Substring(start, i - start)));
                }
                else if (c == '\'' || ((c == 'N' || c == 'n') && i + 1 < n && s[i + 1] == '\''))
                {
                    i = SkipQuoted(s, c == '\'' ? i : i + 1, '\'');
                    list.Add(new Node(Kind.Str, s.Substring(start, i - start)));
                }
                else if (c == '"')
                {
                    i = SkipQuoted(s, i, '"');
                    list.Add(new Node(Kind.Ident, s.Substring(start, i - start)));
                }
                else if (c == '[')
                {
                    i = SkipQuoted(s, i, ']');
                    string inner = s.Substring(start + 1, Math.Max(0, i - start - 2)).Replace("]]", "]");
                    list.Add(new Node(Kind.Word, PgName(inner)));
                }
                else if (char.IsDigit(c) || (c == '.' && i + 1 < n && char.IsDigit(s[i + 1])))
                {
                    while (i < n && (char.IsDigit(s[i]) || s[i] == '.')) i++;
                    list.Add(new Node(Kind.Number, s.Substring(start, i - start)));
                }
                else if (IsWordChar(c))
                {
                    while (i < n && IsWordChar(s[i])) i++;
                    string w = s.Substring(start, i - start);
                    string exact;
                    if (names != null && w.Length > 1 && w[0] == '@' && w[1] != '@'
                        && names.TryGetValue(w.Substring(1), out exact))
                        w = exact;
                    list.Add(new Node(Kind.Word, w));
                }
                else
                {
                    i++;
                    list.Add(new Node(Kind.Punct, c.ToString()));
                }
            }
            return list;
        }

        static bool IsWordChar(char c)
        {
            return char.IsLetterOrDigit(c) || c == '_' || c == '@' || c == '#' || c == '$';
        }

        // Returns the index just past the closing quote (doubled quotes stay inside).
        static int SkipQuoted(string s, int open, char close)
        {
            int i = open + 1;
            while (i < s.Length)
            {
                if (s[i] == close)
                {
                    if (i + 1 < s.Length && s[i + 1] == close) { i += 2; continue; }
                    return i + 1;
                }
                i++;
            }
            return s.Length;
        }

        // Words PostgreSQL does not accept as a bare table or column name.
        static readonly HashSet<string> Reserved = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
        {
            "all", "analyse", "analyze", "and", "any", "array", "as", "asc", "asymmetric", "both", "case",
            "cast", "check", "collate", "column", "constraint", "create", "current_catalog", "current_date",
            "current_role", "current_time", "current_timestamp", "current_user", "default", "deferrable",
            "desc", "distinct", "do", "else", "end", "except", "false", "fetch", "for", "foreign", "from",
            "grant", "group", "having", "in", "initially", "intersect", "into", "lateral", "leading", "limit",
            "localtime", "localtimestamp", "not", "null", "offset", "on", "only", "or", "order", "placing",
            "primary", "references", "returning", "select", "session_user", "some", "symmetric", "table",
            "then", "to", "trailing", "true", "union", "unique", "user", "using", "variadic", "when", "where",
            "window", "with",
            "authorization", "binary", "collation", "concurrently", "cross", "current_schema", "freeze",
            "full", "ilike", "inner", "is", "isnull", "join", "left", "like", "natural", "notnull", "outer",
            "overlaps", "right", "similar", "tablesample", "verbose"
        };

        // [name] becomes name; a name PostgreSQL cannot take bare is quoted in the lower case it would fold to.
        static string PgName(string name)
        {
            bool plain = name.Length > 0 && !char.IsDigit(name[0]) && name[0] != '$';
            foreach (char ch in name)
                if (!(char.IsLetterOrDigit(ch) || ch == '_' || ch == '$')) { plain = false; break; }
            if (plain && !Reserved.Contains(name)) return name;
            var sb = new StringBuilder(name.Length + 2).Append('"');
            foreach (char ch in name)
            {
                if (ch >= 'A' && ch <= 'Z') sb.Append((char)(ch + 32));
                else if (ch == '"') sb.Append("\"\"");
                else sb.Append(ch);
            }
            return sb.Append('"').ToString();
        }

        // ---- parenthesis tree ----

        static List<Node> Parse(List<Node> tokens)
        {
            var root = new List<Node>();
            var stack = new Stack<List<Node>>();
            var groups = new Stack<Node>();
            var cur = root;
            foreach (var t in tokens)
            {
                if (t.Kind == Kind.Punct && t.Text == "(")
                {
                    var g = new Node(Kind.Group, null) { Children = new List<Node>() };
                    cur.Add(g);
                    stack.Push(cur);
                    groups.Push(g);
                    cur = g.Children;
                }
                else if (t.Kind == Kind.Punct && t.Text == ")" && groups.Count > 0)
                {
                    groups.Pop().Closed = true;
                    cur = stack.Pop();
                }
                else cur.Add(t);
            }
            return root;
        }

        static void Write(List<Node> list, StringBuilder sb)
        {
            foreach (var node in list)
            {
                if (node.Kind == Kind.Group)
                {
                    sb.Append('(');
                    Write(node.Children, sb);
                    if (node.Closed) sb.Append(')');
                }
                else sb.Append(node.Text);
            }
        }

        static string Text(List<Node> list)
        {
            var sb = new StringBuilder();
            Write(list, sb);
            return sb.ToString();
        }

        // ---- rewrites ----

        static bool IsWord(Node n, string w)
        {
            return n != null && n.Kind == Kind.Word && string.Equals(n.Text, w, StringComparison.OrdinalIgnoreCase);
        }

        static int NextSignificant(List<Node> list, int i)
        {
            for (int j = i + 1; j < list.Count; j++)
                if (list[j].Kind != Kind.Space && list[j].Kind != Kind.Comment) return j;
            return -1;
        }

        static void Process(List<Node> list)
        {
            foreach (var node in list)
                if (node.Kind == Kind.Group) Process(node.Children);

            for (int i = 0; i < list.Count; i++)
            {
                var node = list[i];
                if (node.Kind != Kind.Word) continue;
                int j = NextSignificant(list, i);
                var next = j < 0 ? null : list[j];
                if (next != null && next.Kind == Kind.Group && node.Text.Equals("CONVERT", StringComparison.OrdinalIgnoreCase))
                    RewriteConvert(node, next);
                else if (next != null && next.Kind == Kind.Group && node.Text.Equals("DATEADD", StringComparison.OrdinalIgnoreCase))
                    RewriteDateAdd(next);
                else if (next != null && next.Kind == Kind.Str && node.Text.Equals("AS", StringComparison.OrdinalIgnoreCase))
                    next.Text = QuoteAlias(next.Text);
            }

            for (int i = 0; i < list.Count; i++)
                if (IsWord(list[i], "SELECT")) RewriteTop(list, i);
        }

        // SELECT [DISTINCT|ALL] TOP (n) ... becomes SELECT [DISTINCT|ALL] ... LIMIT n at the end of this level.
        static void RewriteTop(List<Node> list, int select)
        {
            int t = NextSignificant(list, select);
            if (t >= 0 && (IsWord(list[t], "DISTINCT") || IsWord(list[t], "ALL"))) t = NextSignificant(list, t);
            if (t < 0 || !IsWord(list[t], "TOP")) return;
            int a = NextSignificant(list, t);
            if (a < 0) return;
            var arg = list[a];
            string limit;
            if (arg.Kind == Kind.Group)
            {
                string inner = Text(arg.Children).Trim();
                limit = inner.IndexOfAny(new[] { ' ', '\t', '\r', '\n', '+', '-', '*', '/', '(' }) >= 0 ? "(" + inner + ")" : inner;
            }
            else if (arg.Kind == Kind.Number || (arg.Kind == Kind.Word && arg.Text.StartsWith("@", StringComparison.Ordinal)))
                limit = arg.Text;
            else return;
            int after = NextSignificant(list, a);
            // TOP n PERCENT and TOP n WITH TIES are left as written, so where SQL Server would
            // return that share of the rows or the tied rows, PostgreSQL gets the T-SQL form
            // unchanged.
            if (after >= 0 && (IsWord(list[after], "PERCENT") || IsWord(list[after], "WITH"))) return;

            // drop "TOP" and its argument, and the whitespace after them
            int removeEnd = a + 1;
            while (removeEnd < list.Count && list[removeEnd].Kind == Kind.Space) removeEnd++;
            list.RemoveRange(t, removeEnd - t);

            int end = list.Count;
            for (int k = select + 1; k < list.Count; k++)
                if (list[k].Kind == Kind.Punct && list[k].Text == ";") { end = k; break; }
            while (end > select + 1 && (list[end - 1].Kind == Kind.Space || list[end - 1].Kind == Kind.Comment)) end--;
            list.Insert(end, new Node(Kind.Raw, " LIMIT " + limit));
        }

        // CONVERT(type, expr[, style]) becomes CAST(expr AS pgtype); the style is dropped.
        static void RewriteConvert(Node word, Node group)
        {
            var parts = new List<List<Node>> { new List<Node>() };
            foreach (var n in group.Children)
            {
                if (n.Kind == Kind.Punct && n.Text == ",") parts.Add(new List<Node>());
                else parts[parts.Count - 1].Add(n);
            }
            if (parts.Count < 2) return;
            string pgType = MapType(parts[0]);
            if (pgType == null) return;
            // SQL Server uses the dropped style number to pick the text layout of dates and
            // numbers; here the result takes PostgreSQL's own cast format whatever style was
            // given.
            var expr = parts[1];
            while (expr.Count > 0 && expr[0].Kind == Kind.Space) expr.RemoveAt(0);
            while (expr.Count > 0 && expr[expr.Count - 1].Kind == Kind.Space) expr.RemoveAt(expr.Count - 1);
            word.Text = "CAST";
            var children = new List<Node>(expr) { new Node(Kind.Raw, " AS " + pgType) };
            group.Children = children;
        }

        static string MapType(List<Node> typeNodes)
        {
            Node name = null, args = null;
            foreach (var n in typeNodes)
            {
                if (n.Kind == Kind.Space || n.Kind == Kind.Comment) continue;
                if (name == null && n.Kind == Kind.Word) name = n;
                else if (name != null && args == null && n.Kind == Kind.Group) args = n;
                else return null;
            }
            if (name == null) return null;
            string a = args == null ? null : Text(args.Children).Trim();
            switch (name.Text.ToLowerInvariant())
            {
                case "nvarchar":
                case "varchar":
                case "nchar":
                case "char":
                    // Without a length, SQL Server's CONVERT to varchar or char keeps 30
                    // characters, while here it gives unlimited text; char and nchar with a length
                    // become varchar, so the blank padding SQL Server adds to char values does not
                    // happen.
                    return a == null || a.Equals("MAX", StringComparison.OrdinalIgnoreCase) ? "text" : "varchar(" + a + ")";
                case "ntext":
                case "text": return "text";
                case "int": return "integer";
                case "bigint": return "bigint";
                case "smallint":
                // SQL Server's tinyint takes only 0 to 255, so a value such as -1 or 300, which
                // SQL Server rejects, converts here without error.
                case "tinyint": return "smallint";
                case "decimal":
                case "numeric": return a == null ? "numeric" : "numeric(" + a + ")";
                // SQL Server's money is fixed at four decimal places and rounds to them; plain
                // numeric keeps every decimal of the value, so 1.23456 is not rounded to 1.2346.
                case "money": return "numeric";
                case "bit": return "boolean";
                case "datetime":
                // SQL Server's datetime rounds to steps of about 3 milliseconds, while timestamp
                // keeps microseconds, so a converted value can differ in its last digits.
                case "datetime2": return "timestamp";
                case "date": return "date";
                case "float": return "double precision";
                case "real": return "real";
                case "uniqueidentifier": return "uuid";
                // SQL Server accepts further target types, such as varbinary or time; for any of
                // them this returns null and the CONVERT call reaches PostgreSQL as written.
                default: return null;
            }
        }

        // DATEADD(word, n, date): the datepart word becomes a text literal.
        static void RewriteDateAdd(Node group)
        {
            foreach (var n in group.Children)
            {
                if (n.Kind == Kind.Space || n.Kind == Kind.Comment) continue;
                if (n.Kind == Kind.Word && !n.Text.StartsWith("@", StringComparison.Ordinal))
                    n.Text = "'" + n.Text + "'";
                return;
            }
        }

        // 'alias' (or N'alias') becomes "alias".
        static string QuoteAlias(string literal)
        {
            int open = literal.IndexOf('\'');
            string body = literal.Substring(open + 1);
            if (body.EndsWith("'", StringComparison.Ordinal)) body = body.Substring(0, body.Length - 1);
            body = body.Replace("''", "'");
            return "\"" + body.Replace("\"", "\"\"") + "\"";
        }
    }
}
