// Stand-in for the application framework's data layer (Dot.StreamObject), which can't be had: a small
// working version on SQLite through Mono.Data.Sqlite. Tables and columns come from [AttributeMapping],
// primary keys from the database's own schema; every value is a parameter, every identifier quoted.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using Mono.Data.Sqlite;

namespace Dot.StreamObject
{
    public class StreamContext
    {
        private readonly string _DbName;
        private SqliteConnection _Connection;
        private SqliteTransaction _Transaction;
        /// <summary>True: the context keeps one connection and works in a transaction until Commit,
        /// RollBack or Close; false: each call opens and closes its own connection.</summary>
        public bool Writeable;
        /// <summary>Named values that a statement builder hands on to the QueryRows of this context.</summary>
        public Dictionary<string, object> Parameters = new Dictionary<string, object>();

        public StreamContext(string dbName)
        {
            _DbName = dbName;
        }

        public static string Quote(string name)
        {
            return string.Join(".", name.Split('.').Select(part => "\"" + part.Replace("\"", "\"\"") + "\""));
        }

        /// <summary>Runs a query; each @name in the text takes its value from values.</summary>
        public List<object[]> Select(string sql, IDictionary<string, object> values, List<string> names = null)
        {
            var rows = new List<object[]>();
            Run(sql, values, command =>
            {
                using (SqliteDataReader reader = command.ExecuteReader())
                {
                    for (int i = 0; names != null && i < reader.FieldCount; i++) names.Add(reader.GetName(i));
                    while (reader.Read())
                    {
                        var row = new object[reader.FieldCount];
                        reader.GetValues(row);
                        rows.Add(row);
                    }
                }
            });
            return rows;
        }

        public void Execute(string sql, IDictionary<string, object> values)
        {
            Run(sql, values, command => command.ExecuteNonQuery());
        }

        private void Run(string sql, IDictionary<string, object> values, Action<SqliteCommand> action)
        {
            SqliteConnection connection = _Connection ?? new SqliteConnection("Data Source=" + _DbName);
            if (connection.State != System.Data.ConnectionState.Open) connection.Open();
            if (Writeable)
            {
                _Connection = connection;
                if (_Transaction == null) _Transaction = connection.BeginTransaction();
            }
            try
            {
                using (SqliteCommand command = connection.CreateCommand())
                {
                    command.CommandText = sql;
                    command.Transaction = _Transaction;
                    foreach (Match name in Regex.Matches(sql, @"@\w+"))
                    {
                        if (values.ContainsKey(name.Value) && !command.Parameters.Contains(name.Value))
                            command.Parameters.AddWithValue(name.Value, ToDb(values[name.Value]));
                    }
                    action(command);
                }
            }
            finally
            {
                if (connection != _Connection) connection.Dispose();
            }
        }

        private static object ToDb(object value)
        {
            if (value is bool) return (bool)value ? 1 : 0;
            if (value is DateTime) return (DateTime)value == DateTime.MinValue ? (object)DBNull.Value : ((DateTime)value).ToString("yyyy-MM-dd HH:mm:ss");
            return value ?? DBNull.Value;
        }

        private static object ToValue(object value, Type type)
        {
            if (type == typeof(bool)) return Convert.ToInt64(value) != 0;
            if (type == typeof(DateTime)) return DateTime.Parse(value.ToString());
            return Convert.ChangeType(value, type);
        }

        public void Commit()
        {
            if (_Transaction != null) _Transaction.Commit();
            _Transaction = null;
        }

        public void RollBack()
        {
            if (_Transaction != null) _Transaction.Rollback();
            _Transaction = null;
        }

        public void Close()
        {
            RollBack();
            if (_Connection != null) _Connection.Dispose();
            _Connection = null;
        }

        public List<string> PrimaryKeys(string table)
        {
            return Select("PRAGMA table_info(" + Quote(table) + ")", new Dictionary<string, object>())
                .Where(column => Convert.ToInt64(column[5]) > 0).OrderBy(column => Convert.ToInt64(column[5]))
                .Select(column => (string)column[1]).ToList();
        }

        private static List<PropertyInfo> Mapped(Type type)
        {
            return type.GetProperties().Where(property => Mapping(property) != null).ToList();
        }

        private static AttributeMapping Mapping(PropertyInfo property)
        {
            return (AttributeMapping)Attribute.GetCustomAttribute(property, typeof(AttributeMapping));
        }

        private static string From(Type type)
        {
            List<PropertyInfo> properties = Mapped(type);
            return "SELECT " + string.Join(", ", properties.Select(p => Quote(Mapping(p).ColumnName)))
                + " FROM " + Quote(Mapping(properties[0]).TableName);
        }

        private static EntityObject Fill(EntityObject entity, object[] row)
        {
            List<PropertyInfo> properties = Mapped(entity.GetType());
            for (int i = 0; i < properties.Count; i++)
            {
                if (!(row[i] is DBNull)) properties[i].SetValue(entity, ToValue(row[i], properties[i].PropertyType));
            }
            entity.Verified = true;
            return entity;
        }

        private string KeyCondition(EntityObject entity, IDictionary<string, object> values)
        {
            List<PropertyInfo> properties = Mapped(entity.GetType());
            List<string> keys = PrimaryKeys(Mapping(properties[0]).TableName);
            var condition = new Condition();
            foreach (PropertyInfo property in properties.Where(p => keys.Contains(Mapping(p).ColumnName)))
                condition.Equals(Mapping(property).ColumnName, property.GetValue(entity));
            return condition.ToSql(values);
        }

        private List<EntityObject> Retrieve(CriteriaRetrieve criteria)
        {
            var values = new Dictionary<string, object>();
            string where = criteria.NewCondition().ToSql(values);
            string sql = From(criteria.EntityType) + (where == "" ? "" : " WHERE " + where)
                + (criteria.Orders.Count == 0 ? "" : " ORDER BY " + string.Join(", ", criteria.Orders))
                + (criteria.Top > 0 ? " LIMIT " + criteria.Top : "");
            return Select(sql, values).Select(row => Fill((EntityObject)Activator.CreateInstance(criteria.EntityType), row)).ToList();
        }

        public List<T> RetrieveEntitys<T>(CriteriaRetrieve criteria) where T : EntityObject
        {
            return Retrieve(criteria).Cast<T>().ToList();
        }

        /// <summary>The first entity that meets the criteria, or null.</summary>
        public EntityObject RetrieveEntity(CriteriaRetrieve criteria)
        {
            return Retrieve(criteria).FirstOrDefault();
        }

        /// <summary>Fills the entity from the row of its primary key; Verified tells that it was found.</summary>
        public void RetrieveEntity(EntityObject entity)
        {
            var values = new Dictionary<string, object>();
            object[] row = Select(From(entity.GetType()) + " WHERE " + KeyCondition(entity, values), values).FirstOrDefault();
            if (row != null) Fill(entity, row);
        }

        /// <summary>Inserts an entity that is not Verified, else updates its row by primary key.</summary>
        public void SaveChanges(EntityObject entity)
        {
            List<PropertyInfo> properties = Mapped(entity.GetType());
            var values = new Dictionary<string, object>();
            for (int i = 0; i < properties.Count; i++) values["@v" + i] = properties[i].GetValue(entity);
            string table = Quote(Mapping(properties[0]).TableName);
            if (!entity.Verified)
            {
                Execute("INSERT INTO " + table + " (" + string.Join(", ", properties.Select(p => Quote(Mapping(p).ColumnName)))
                    + ") VALUES (" + string.Join(", ", values.Keys) + ")", values);
            }
            else
            {
                Execute("UPDATE " + table + " SET " + string.Join(", ", properties.Select((p, i) => Quote(Mapping(p).ColumnName) + " = @v" + i))
                    + " WHERE " + KeyCondition(entity, values), values);
            }
            entity.Verified = true;
        }

        public void DeleteEntity(EntityObject entity)
        {
            var values = new Dictionary<string, object>();
            Execute("DELETE FROM " + Quote(Mapping(Mapped(entity.GetType())[0]).TableName) + " WHERE " + KeyCondition(entity, values), values);
        }
    }

    public class EntityObject
    {
        public bool Verified;
    }

    [AttributeUsage(AttributeTargets.Property)]
    public class AttributeMapping : Attribute
    {
        public string TableName = "";
        public string ColumnName = "";
        public string Name = "";
    }

    public class CriteriaRetrieve
    {
        private readonly Condition _Condition = new Condition();
        public Type EntityType;
        /// <summary>The most rows to retrieve; 0 for no limit.</summary>
        public int Top;
        public List<string> Orders = new List<string>();

        public CriteriaRetrieve(Type entityType)
        {
            EntityType = entityType;
        }

        /// <summary>The root condition of the criteria.</summary>
        public Condition NewCondition()
        {
            return _Condition;
        }

        public void OrderBy(string column, bool ascending)
        {
            Orders.Add(StreamContext.Quote(column) + (ascending ? " ASC" : " DESC"));
        }
    }

    /// <summary>Terms that are AND-ed together; the sub-conditions made by NewCondition are OR-ed with
    /// each other, and that group is AND-ed with the terms.</summary>
    public class Condition
    {
        private readonly List<Tuple<string, string, object>> _Terms = new List<Tuple<string, string, object>>();
        private readonly List<Condition> _Conditions = new List<Condition>();

        public void Equals(string column, object value)
        {
            _Terms.Add(Tuple.Create("{0} = {1}", column, value));
        }

        public void GreaterThan(string column, object value)
        {
            _Terms.Add(Tuple.Create("{0} > {1}", column, value));
        }

        public void LessThan(string column, object value)
        {
            _Terms.Add(Tuple.Create("{0} < {1}", column, value));
        }

        /// <summary>The column contains the text; an empty column name adds nothing.</summary>
        public void Expression(string column, string text)
        {
            if (column != "") _Terms.Add(Tuple.Create("instr({0}, {1}) > 0", column, (object)text));
        }

        public Condition NewCondition()
        {
            var condition = new Condition();
            _Conditions.Add(condition);
            return condition;
        }

        public string ToSql(IDictionary<string, object> values)
        {
            var parts = new List<string>();
            foreach (Tuple<string, string, object> term in _Terms)
            {
                string name = "@p" + values.Count;
                values[name] = term.Item3;
                parts.Add(string.Format(term.Item1, StreamContext.Quote(term.Item2), name));
            }
            List<string> group = _Conditions.Select(condition => condition.ToSql(values)).Where(sql => sql != "").ToList();
            if (group.Count > 0) parts.Add(string.Join(" OR ", group));
            return string.Join(" AND ", parts.Select(part => "(" + part + ")"));
        }
    }

    /// <summary>Rows of a query text on a context; its values come from the context's Parameters.</summary>
    public class QueryRows
    {
        private readonly StreamContext _Trans;
        private List<object[]> _Rows = new List<object[]>();
        private int _Index;
        public string CommandText = "";
        public int Top;

        public QueryRows(StreamContext trans)
        {
            _Trans = trans;
        }

        public void Open()
        {
            _Rows = _Trans.Select(CommandText, _Trans.Parameters);
            if (Top > 0 && _Rows.Count > Top) _Rows.RemoveRange(Top, _Rows.Count - Top);
            _Index = 0;
        }

        public bool EOF
        {
            get { return _Index >= _Rows.Count; }
        }

        public void MoveNext()
        {
            _Index++;
        }

        public object this[int column]
        {
            get { return _Rows[_Index][column]; }
        }

        public void Close()
        {
            _Rows = new List<object[]>();
        }
    }

    /// <summary>A grid: declared columns, then rows of named values, each with its PK_DATA.</summary>
    public class Wxf
    {
        private Dictionary<string, object> _Row;
        public List<AttributeMapping> Columns = new List<AttributeMapping>();
        public List<Dictionary<string, object>> Rows = new List<Dictionary<string, object>>();

        public void XDeclareStart()
        {
            Columns.Clear();
            Rows.Clear();
        }

        public void XDeclare(AttributeMapping column)
        {
            Columns.Add(column);
        }

        public void XDeclareFinal()
        {
        }

        public void AddNew()
        {
            _Row = new Dictionary<string, object>();
        }

        public object this[string name]
        {
            get { return _Row[name]; }
            set { _Row[name] = value; }
        }

        public string PK_DATA
        {
            get { return (string)_Row["PK_DATA"]; }
            set { _Row["PK_DATA"] = value; }
        }

        public void Update()
        {
            Rows.Add(_Row);
        }
    }

    public class LogisticException : Exception
    {
        public string Name;
        public string Logistic;
        public string Refx;

        public LogisticException(string name, string logistic, string refx) : base(name + " " + logistic + " " + refx)
        {
            Name = name;
            Logistic = logistic;
            Refx = refx;
        }
    }

    public static class Util
    {
        public static bool IsNullOrEmpty(object value)
        {
            return value == null || value is DBNull || (value is string && (string)value == "");
        }
    }
}
