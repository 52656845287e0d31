// Stand-in for GameDBLibrary, the runtime of the tool that generated src/GameDBDB_Data: tables of
// rows keyed by text, filled by Import from JSON text (table name, then row key, then field name to
// value). Written from the generated code's calls.
using System;
using System.Collections.Generic;
using System.Text.Json;

namespace GameDBLibrary
{
    /// <summary>
    /// GameDBBase.Import checks every top-level table name before changing anything, so an unknown
    /// table leaves all tables untouched. Each table then builds its rows through the supplied
    /// factory and sets every declared field from the row's JSON or from the field's default.
    /// Non-string values are kept as raw JSON text, and a row with an existing key replaces the old
    /// row.
    /// </summary>
    public enum KeyType
    {
        String
    }

    public enum FieldType
    {
        String
    }

    public abstract class Logger
    {
        public abstract void Log(string message);
        public abstract void LogError(string message);
        public abstract void LogException(Exception e);
    }

    public class FieldBase
    {
        public readonly string Name;
        public readonly FieldType Type;
        public readonly bool IsKey;
        public readonly object DefaultValue;

        public FieldBase(string name, FieldType type, bool isKey, object defaultValue)
        {
            Name = name;
            Type = type;
            IsKey = isKey;
            DefaultValue = defaultValue;
        }
    }

    public class RowBase
    {
        public readonly string Key;
        internal readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public RowBase(string key)
        {
            Key = key;
        }

        public object GetValue(string field)
        {
            return values.TryGetValue(field, out object value) ? value : null;
        }
    }

    public class TableBase
    {
        public readonly string Name;
        public readonly KeyType KeyType;
        protected Dictionary<string, RowBase> m_data;
        protected Dictionary<string, FieldBase> m_fields = new Dictionary<string, FieldBase>();
        private readonly Func<string, RowBase> rowFactory;

        public TableBase(string name, KeyType keyType, IEqualityComparer<string> keyComparer, Func<string, RowBase> rowFactory)
        {
            Name = name;
            KeyType = keyType;
            m_data = new Dictionary<string, RowBase>(keyComparer ?? StringComparer.Ordinal);
            this.rowFactory = rowFactory;
        }

        internal int Import(JsonElement rows)
        {
            foreach (JsonProperty entry in rows.EnumerateObject())
            {
                RowBase row = rowFactory(entry.Name);
                foreach (FieldBase field in m_fields.Values)
                {
                    row.values[field.Name] = entry.Value.TryGetProperty(field.Name, out JsonElement value)
                        ? (value.ValueKind == JsonValueKind.String ? value.GetString() : value.GetRawText())
                        : field.DefaultValue;
                }
                m_data[entry.Name] = row;
            }
            return m_data.Count;
        }
    }

    public class GameDBBase
    {
        public readonly string Name;
        public readonly string DataFolder;
        public readonly Dictionary<string, TableBase> Tables = new Dictionary<string, TableBase>();
        public Logger Logger;

        public GameDBBase(string name, string dataFolder)
        {
            Name = name;
            DataFolder = dataFolder;
        }

        // Returns null, or the exception for text that doesn't parse or names an unknown table.
        public Exception Import(string text, bool notify)
        {
            try
            {
                using (JsonDocument document = JsonDocument.Parse(text))
                {
                    foreach (JsonProperty table in document.RootElement.EnumerateObject())
                    {
                        if (!Tables.ContainsKey(table.Name))
                        {
                            return new KeyNotFoundException(string.Format("GameDB {0} has no table {1}", Name, table.Name));
                        }
                    }
                    foreach (JsonProperty table in document.RootElement.EnumerateObject())
                    {
                        int rows = Tables[table.Name].Import(table.Value);
                        if (notify && Logger != null)
                        {
                            Logger.Log(string.Format("GameDB {0}: {1} holds {2} rows", Name, table.Name, rows));
                        }
                    }
                }
                return null;
            }
            catch (Exception e) when (e is JsonException || e is InvalidOperationException)
            {
                return e;
            }
        }
    }
}
