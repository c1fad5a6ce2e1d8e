// Stand-in for Sparx EA's automation interface (Interop.EA): not EA. Internal helper that keeps one row of a
// table as it was read, the columns set since, and writes only those on Update().
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;

namespace EA
{
    internal class Row
    {
        internal readonly Repository Repo;
        readonly string _table, _key;
        readonly Dictionary<string, object> _values;
        readonly Dictionary<string, object> _changed = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);

        internal Row(Repository repo, string table, string key, Dictionary<string, object> values)
        {
            Repo = repo;
            _table = table;
            _key = key;
            _values = values ?? new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
        }

        internal int Id { get { return Int(_key); } }

        internal string Text(string col)
        {
            object v;
            return _values.TryGetValue(col, out v) && v != null && !(v is DBNull) ? Convert.ToString(v, CultureInfo.InvariantCulture) : "";
        }

        internal int Int(string col)
        {
            int i;
            return int.TryParse(Text(col), NumberStyles.Integer, CultureInfo.InvariantCulture, out i) ? i : 0;
        }

        internal DateTime Date(string col)
        {
            DateTime d;
            return DateTime.TryParse(Text(col), CultureInfo.InvariantCulture, DateTimeStyles.None, out d) ? d : DateTime.MinValue;
        }

        internal void Set(string col, object value)
        {
            _values[col] = value;
            _changed[col] = value;
        }

        /// <summary>Inserts the row (first call on a new object) or writes the changed columns.</summary>
        internal void Update()
        {
            if (Id == 0)
            {
                if (_table == "t_object" || _table == "t_diagram")
                {
                    string now = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
                    Set("CreatedDate", now);
                    Set("ModifiedDate", now);
                }
                var cols = _changed.Keys.Where(c => !c.Equals(_key, StringComparison.OrdinalIgnoreCase)).ToList();
                Repo.Run("INSERT INTO " + _table + " (" + string.Join(", ", cols) + ") VALUES ("
                    + string.Join(", ", cols.Select((c, i) => "@p" + i)) + ")", cols.Select(c => _changed[c]).ToArray());
                _values[_key] = Repo.Scalar("SELECT last_insert_rowid()");
            }
            else if (_changed.Count > 0)
            {
                var cols = _changed.Keys.ToList();
                var args = cols.Select(c => _changed[c]).Concat(new object[] { Id }).ToArray();
                Repo.Run("UPDATE " + _table + " SET " + string.Join(", ", cols.Select((c, i) => c + " = @p" + i))
                    + " WHERE " + _key + " = @p" + cols.Count, args);
            }
            _changed.Clear();
        }

        /// <summary>Reads the row again; pending changes are kept.</summary>
        internal void Refresh()
        {
            var fresh = Repo.ReadRow("SELECT * FROM " + _table + " WHERE " + _key + " = @p0", Id);
            if (fresh == null) return;
            foreach (var kv in fresh)
                if (!_changed.ContainsKey(kv.Key)) _values[kv.Key] = kv.Value;
        }

        /// <summary>Value of "key=value;" in an EA style string; null when absent.</summary>
        internal static string StyleValue(string style, string key)
        {
            Match m = Regex.Match(style ?? "", "(^|;)" + Regex.Escape(key) + "=([^;]*)");
            return m.Success ? m.Groups[2].Value : null;
        }

        /// <summary>The style string with "key=value;" set (replacing the key when present).</summary>
        internal static string WithStyleValue(string style, string key, string value)
        {
            style = style ?? "";
            string pair = key + "=" + value + ";";
            Match m = Regex.Match(style, "(^|;)" + Regex.Escape(key) + "=[^;]*;?");
            if (!m.Success)
                return (style.Length > 0 && !style.EndsWith(";") ? style + ";" : style) + pair;
            return style.Substring(0, m.Index + m.Groups[1].Length) + pair + style.Substring(m.Index + m.Length);
        }

        internal int StyleInt(string col, string key, int absent)
        {
            int i;
            return int.TryParse(StyleValue(Text(col), key), out i) ? i : absent;
        }

        internal static string NewGuid()
        {
            return "{" + Guid.NewGuid().ToString().ToUpperInvariant() + "}";
        }
    }
}
