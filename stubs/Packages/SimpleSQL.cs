// Stand-in for the SimpleSQL package: a MonoBehaviour over a SQLite file in
// Application.persistentDataPath, made from the schema that ships with the app (Database.sql)
// when it is missing. Rows map to the public properties of a class by column name; '?' marks
// the parameters. The SQLite work is Microsoft.Data.Sqlite's. Not SimpleSQL's code.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using Microsoft.Data.Sqlite;
using UnityEngine;

namespace SimpleSQL
{
    [AttributeUsage(AttributeTargets.Property)] public sealed class PrimaryKeyAttribute : Attribute { }
    [AttributeUsage(AttributeTargets.Property)] public sealed class NotNullAttribute : Attribute { }
    [AttributeUsage(AttributeTargets.Property)] public sealed class IgnoreAttribute : Attribute { }

    public class SimpleSQLManager : MonoBehaviour
    {
        /// <summary>The schema that makes a new database, beside the app's files.</summary>
        public string databaseFile = "Database.sql";
        public string databaseName = "Database.db";
        private SqliteConnection connection;
        private SqliteTransaction transaction;

        public string DatabasePath { get { return Path.Combine(Application.persistentDataPath, databaseName); } }

        private SqliteConnection Connection
        {
            get
            {
                if (connection != null) return connection;
                bool created = !File.Exists(DatabasePath);
                connection = new SqliteConnection("Data Source=" + DatabasePath + ";Pooling=False");
                connection.Open();
                if (created)
                    using (var cmd = connection.CreateCommand())
                    {
                        // The file is run as SQL text to build the tables, whereas SimpleSQL
                        // copies a ready database file into the persistent path.
                        cmd.CommandText = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, databaseFile));
                        cmd.ExecuteNonQuery();
                    }
                return connection;
            }
        }

        void OnDestroy()
        {
            if (connection != null) { connection.Dispose(); connection = null; }
        }

        private SqliteCommand Command(string sql, object[] args)
        {
            var cmd = Connection.CreateCommand();
            cmd.Transaction = transaction;
            var text = new StringBuilder();
            int n = 0;
            char quote = '\0';
            foreach (char c in sql)
            {
                if (quote != '\0') { if (c == quote) quote = '\0'; }
                else if (c == '\'' || c == '"' || c == '`') quote = c;
                else if (c == '?') { text.Append("$p" + n); cmd.Parameters.AddWithValue("$p" + n, ToDb(n < args.Length ? args[n] : null)); n++; continue; }
                text.Append(c);
            }
            cmd.CommandText = text.ToString();
            return cmd;
        }

        private static object ToDb(object v)
        {
            if (v == null) return DBNull.Value;
            if (v is DateTime d) return d.Ticks;
            if (v is bool b) return b ? 1 : 0;
            return v;
        }

        private static object FromDb(object v, Type t)
        {
            if (v == null || v is DBNull) return t.IsValueType ? Activator.CreateInstance(t) : null;
            if (t == typeof(DateTime)) return v is long l ? new DateTime(l) : DateTime.Parse(v.ToString());
            if (t == typeof(bool)) return Convert.ToInt64(v) != 0;
            if (t.IsEnum) return Enum.ToObject(t, Convert.ToInt64(v));
            return Convert.ChangeType(v, t);
        }

        private static IEnumerable<PropertyInfo> Columns(Type t)
        {
            return t.GetProperties(BindingFlags.Public | BindingFlags.Instance).Where(p => p.CanRead && p.CanWrite && !p.IsDefined(typeof(IgnoreAttribute), true));
        }

        private static PropertyInfo Key(Type t)
        {
            var pk = Columns(t).FirstOrDefault(p => p.IsDefined(typeof(PrimaryKeyAttribute), true));
            if (pk == null) throw new NotSupportedException("Table " + t.Name + " has no primary key");
            return pk;
        }

        public List<T> Query<T>(string sql, params object[] args) where T : new()
        {
            var list = new List<T>();
            var props = Columns(typeof(T)).ToDictionary(p => p.Name, StringComparer.OrdinalIgnoreCase);
            using (var cmd = Command(sql, args))
            using (var reader = cmd.ExecuteReader())
                while (reader.Read())
                {
                    var row = new T();
                    for (int i = 0; i < reader.FieldCount; i++)
                        if (props.TryGetValue(reader.GetName(i), out PropertyInfo p)) p.SetValue(row, FromDb(reader.GetValue(i), p.PropertyType));
                    list.Add(row);
                }
            return list;
        }

        public T QueryFirstRecord<T>(out bool recordExists, string sql, params object[] args) where T : new()
        {
            var rows = Query<T>(sql, args);
            recordExists = rows.Count > 0;
            return recordExists ? rows[0] : default(T);
        }

        public int Execute(string sql, params object[] args)
        {
            using (var cmd = Command(sql, args)) return cmd.ExecuteNonQuery();
        }

        public int Insert(object obj, string extra)
        {
            var cols = Columns(obj.GetType()).ToList();
            // Table and column names are always the class and property names, since no mapping
            // attribute is read here.
            string sql = string.Format("INSERT {0} INTO \"{1}\" ({2}) VALUES ({3})", extra, obj.GetType().Name,
                string.Join(",", cols.Select(c => "\"" + c.Name + "\"")), string.Join(",", cols.Select(c => "?")));
            return Execute(sql, cols.Select(c => c.GetValue(obj)).ToArray());
        }

        public T Get<T>(object pk) where T : new()
        {
            bool found;
            var row = QueryFirstRecord<T>(out found, "SELECT * FROM \"" + typeof(T).Name + "\" WHERE \"" + Key(typeof(T)).Name + "\" = ?", pk);
            if (!found) throw new InvalidOperationException("Sequence contains no elements");
            return row;
        }

        public int Delete<T>(T obj)
        {
            var key = Key(typeof(T));
            return Execute("DELETE FROM \"" + typeof(T).Name + "\" WHERE \"" + key.Name + "\" = ?", key.GetValue(obj));
        }

        public void BeginTransaction() { transaction = Connection.BeginTransaction(); }

        public void Commit()
        {
            if (transaction == null) return;
            transaction.Commit();
            transaction.Dispose();
            transaction = null;
        }
    }
}
