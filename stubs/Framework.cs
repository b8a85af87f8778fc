// Stand-in for the application framework's services (Ixlelin.Framework, .Business, .Util), which can't
// be had: each reads the stand-in's tables of stubs/framework.sql. Sign-in and permissions are plain
// stand-ins: the live blocks are the rows that exist, a signed-in logon has every right, no row is restricted.
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;
using Dot.StreamObject;

namespace Ixlelin.Framework
{
    /// <summary>Members that the framework's parts share.</summary>
    public class ZZBase
    {
        public StreamContext Trans;
        public string DbName = "";
        public string ZZLiveBlock = "";
        public string ZZLOGON_ID = "";
        public string UID_CODE = "";
    }

    /// <summary>Named values of one row or context; a missing name reads "".</summary>
    public class VContexts
    {
        private readonly Dictionary<string, string> _Values = new Dictionary<string, string>();

        public VContexts()
        {
        }

        public VContexts(List<string> names, object[] row)
        {
            for (int i = 0; i < names.Count; i++) _Values[names[i]] = Convert.ToString(row[i], CultureInfo.InvariantCulture);
        }

        public string this[string name]
        {
            get { return _Values.TryGetValue(name, out string value) ? value : ""; }
            set { _Values[name] = value ?? ""; }
        }

        public int Count
        {
            get { return _Values.Count; }
        }

        public string getValue(string name)
        {
            return this[name];
        }

        public int getInteger(string name)
        {
            return int.TryParse(this[name], out int value) ? value : 0;
        }

        public bool getBoolean(string name)
        {
            return XConvert.Truth(this[name]);
        }
    }

    public static class ZZGeneral
    {
        public static string Base64Encoder(string text)
        {
            return Convert.ToBase64String(Encoding.UTF8.GetBytes(text));
        }

        public static string XRequest(string name)
        {
            return HttpContext.Current == null ? "" : HttpContext.Current.Request.QueryString[name] ?? "";
        }

        /// <summary>appSettings DbName, read from the configuration file itself: once an HttpContext
        /// exists, Mono's System.Web answers ConfigurationManager.AppSettings from web configuration.</summary>
        public static string DbName()
        {
            var map = new ExeConfigurationFileMap { ExeConfigFilename = AppDomain.CurrentDomain.SetupInformation.ConfigurationFile };
            KeyValueConfigurationElement setting = ConfigurationManager.OpenMappedExeConfiguration(map, ConfigurationUserLevel.None).AppSettings.Settings["DbName"];
            return setting == null ? "" : setting.Value;
        }

        /// <summary>The rows of a query whose values are @p0, @p1, ...</summary>
        public static List<VContexts> Rows(StreamContext trans, string sql, params object[] values)
        {
            var parameters = new Dictionary<string, object>();
            for (int i = 0; i < values.Length; i++) parameters["@p" + i] = values[i];
            var names = new List<string>();
            return trans.Select(sql, parameters, names).Select(row => new VContexts(names, row)).ToList();
        }
    }

    public static class ZZTrace
    {
        public static bool IXLELIN_DEBUG_LOG;

        public static void Debug(string file, object message)
        {
            if (IXLELIN_DEBUG_LOG) Console.Error.WriteLine(file + " " + message);
        }

        public static void Error(string file, object message)
        {
            Console.Error.WriteLine(file + " " + message);
        }
    }

    public class XConvert : ZZBase
    {
        /// <summary>What ToString(bool), a checkbox post and the tables write for true.</summary>
        public static bool Truth(string text)
        {
            return new[] { "TRUE", "YES", "Y", "1", "ON" }.Contains((text ?? "").Trim().ToUpperInvariant());
        }

        public string ToString(object value)
        {
            return Convert.ToString(value, CultureInfo.InvariantCulture) ?? "";
        }

        public bool ToBoolean(object value)
        {
            return Truth(ToString(value));
        }

        public string ToDateTimeString(DateTime value)
        {
            return value == DateTime.MinValue ? "" : value.ToString("yyyy-MM-dd HH:mm:ss");
        }
    }
}

namespace Ixlelin.Framework.Util
{
    /// <summary>Splits "name=value" pieces back into named values: the reverse of a PK_DATA.</summary>
    public class Spliter
    {
        private readonly string _Text;
        private readonly VContexts _Values = new VContexts();
        public char Separator = '|';
        public char Separatorb = '=';
        public bool DecodeBase64;

        public Spliter(string text)
        {
            _Text = text ?? "";
        }

        public void Split()
        {
            foreach (string piece in _Text.Split(Separator).Where(piece => piece != ""))
            {
                string pair = DecodeBase64 ? Encoding.UTF8.GetString(Convert.FromBase64String(piece)) : piece;
                int at = pair.IndexOf(Separatorb);
                if (at >= 0) _Values[pair.Substring(0, at)] = pair.Substring(at + 1);
            }
        }

        public string this[string name]
        {
            get { return _Values[name]; }
        }
    }
}

namespace Ixlelin.Framework.Business
{
    public class BLogic : ZZBase
    {
    }

    public class XEventArgs
    {
        public string UDEF_CODE = "";
        public string Events = "";
        public string STATUS_CODE = "";
        public string Sender = "";
        public int Top;
        public VContexts Data = new VContexts();
    }

    /// <summary>Plain stand-in for sign-in: the logon of a live block is read from table ZZLIVEBLOCK.</summary>
    public class XLiveManagement
    {
        private static readonly XLiveManagement _Instance = new XLiveManagement();
        public string DbName = "";

        public static XLiveManagement getInstance()
        {
            return _Instance;
        }

        public VContexts this[string liveBlock]
        {
            get
            {
                return ZZGeneral.Rows(new StreamContext(DbName), "SELECT LOGON_ID, LOGON_LANG FROM ZZLIVEBLOCK WHERE LIVE_BLOCK = @p0", liveBlock)
                    .FirstOrDefault() ?? new VContexts();
            }
        }
    }

    /// <summary>Plain stand-in: every right for a signed-in logon id, none for an empty one.</summary>
    public class ZZDocsPermission : ZZBase
    {
        public bool AccessRight(string uidCode, string logonId, string right)
        {
            return !string.IsNullOrEmpty(logonId);
        }
    }

    /// <summary>Plain stand-in: no row-level restriction, empty security codes.</summary>
    public class ZZDataPermission : ZZBase
    {
        public string TABLE_NAME = "";
        public VContexts ACCESS_AUTH = new VContexts();

        public void DataAccessRight()
        {
        }

        public void AccessCondition(Condition condition)
        {
        }

        public void UpdateCondition(Condition condition)
        {
        }

        public void DeleteCondition(Condition condition)
        {
        }
    }

    public class ZZSetting : ZZBase
    {
        /// <summary>YES or NO from table ZZSETTING; fallback when the setting is absent.</summary>
        public bool getBoolean(string settingCode, string fallback)
        {
            VContexts row = ZZGeneral.Rows(Trans, "SELECT SETTING_VALUE FROM ZZSETTING WHERE SETTING_CODE = @p0", settingCode).FirstOrDefault();
            return XConvert.Truth(row == null ? fallback : row.getValue("SETTING_VALUE"));
        }
    }

    public class ZZCaptions : ZZBase
    {
        private readonly VContexts _Captions = new VContexts();

        public void LoadCaption()
        {
            foreach (VContexts row in ZZGeneral.Rows(new StreamContext(DbName), "SELECT UID_CODE, LABEL_ID, CAPTION FROM ZZCAPTION"))
                _Captions[row.getValue("UID_CODE") + "|" + row.getValue("LABEL_ID")] = row.getValue("CAPTION");
        }

        /// <summary>The caption of a label, or the label id itself when there is none.</summary>
        public string Caption(string uidCode, string labelId)
        {
            string caption = _Captions[uidCode + "|" + labelId];
            return caption == "" ? labelId : caption;
        }
    }

    /// <summary>Defaults of a screen's columns from table ZZDEFAULT; the current value when none.</summary>
    public class ZZDefault : ZZBase
    {
        private VContexts Find(string column)
        {
            return ZZGeneral.Rows(Trans, "SELECT DEFAULT_VALUE FROM ZZDEFAULT WHERE UID_CODE = @p0 AND COLUMN_NAME = @p1", UID_CODE, column).FirstOrDefault();
        }

        public string getDefault(string column, string current)
        {
            VContexts row = Find(column);
            return row == null ? current : row.getValue("DEFAULT_VALUE");
        }

        public bool getDefault(string column, bool current)
        {
            VContexts row = Find(column);
            return row == null ? current : row.getBoolean("DEFAULT_VALUE");
        }
    }

    /// <summary>The custom fields of a screen: one row of table ZZCDF each, by ORDINAL.</summary>
    public class ZZCDF : ZZBase
    {
        public List<VContexts> ZZCDFS = new List<VContexts>();

        public void Process()
        {
            ZZCDFS = ZZGeneral.Rows(Trans, "SELECT * FROM ZZCDF WHERE UID_CODE = @p0 ORDER BY ORDINAL", UID_CODE);
        }
    }

    /// <summary>A query stored in table ZZUSQL.</summary>
    public class ZZSQLStatement : ZZBase
    {
        public int Restrict;
        public ZZQLite oZZQLite;

        public void Process(string usqlCode)
        {
            VContexts row = ZZGeneral.Rows(Trans, "SELECT SQL_TEXT, ORDER_BY FROM ZZUSQL WHERE USQL_CODE = @p0", usqlCode).First();
            oZZQLite = new ZZQLite(Trans, row.getValue("SQL_TEXT"), row.getValue("ORDER_BY"));
        }
    }

    /// <summary>A stored query with added where clauses; their values go into the context's Parameters.</summary>
    public class ZZQLite
    {
        private readonly StreamContext _Trans;
        private readonly string _Text;
        private readonly string _OrderBy;
        private readonly List<string> _Where = new List<string>();
        public string SQLStatement = "";
        /// <summary>One per selected TABLE.COLUMN.</summary>
        public List<AttributeMapping> AttributeMappings = new List<AttributeMapping>();

        public ZZQLite(StreamContext trans, string text, string orderBy)
        {
            _Trans = trans;
            _Text = text;
            _OrderBy = orderBy;
            string columns = Regex.Match(text, @"SELECT\s+(.*?)\s+FROM\s", RegexOptions.IgnoreCase | RegexOptions.Singleline).Groups[1].Value;
            foreach (string column in columns.Split(','))
            {
                string[] name = column.Trim().Split('.');
                AttributeMappings.Add(new AttributeMapping { TableName = name[0], ColumnName = name[1], Name = name[1] });
            }
        }

        private string Parameter(object value)
        {
            string name = "@q" + _Trans.Parameters.Count;
            _Trans.Parameters[name] = value;
            return name;
        }

        /// <summary>The column contains the text; kind ZZLOOKUP_ANY_COLUMN: any column of the ';' list
        /// does. Skipped when the columns or the text are empty.</summary>
        public void AddXWhereClause(string kind, string columns, string text)
        {
            if (string.IsNullOrEmpty(columns) || string.IsNullOrEmpty(text)) return;
            string[] names = kind == "ZZLOOKUP_ANY_COLUMN" ? columns.Split(';').Where(name => name != "").ToArray() : new[] { columns };
            string parameter = Parameter(text);
            _Where.Add(string.Join(" OR ", names.Select(name => "instr(" + StreamContext.Quote(name) + ", " + parameter + ") > 0")));
        }

        public void AddEqualClause(string column, string value)
        {
            _Where.Add(StreamContext.Quote(column) + " = " + Parameter(value));
        }

        public void Make()
        {
            SQLStatement = _Text + (_Where.Count == 0 ? "" : " WHERE (" + string.Join(") AND (", _Where) + ")")
                + (_OrderBy == "" ? "" : " ORDER BY " + _OrderBy);
        }
    }

    /// <summary>Column facts from the database's own schema.</summary>
    public class ZZCOLUMN : ZZBase
    {
        public bool PK_COLUMN_BIT;

        public void getDefault(string table, string column)
        {
            PK_COLUMN_BIT = Trans.PrimaryKeys(table).Contains(column);
        }
    }

    /// <summary>Plain stand-in: no dependency rules.</summary>
    public class XDepend : ZZBase
    {
        public List<string> Depends = new List<string>();

        public void Process()
        {
        }
    }

    /// <summary>Plain stand-in: no options.</summary>
    public class XOption : ZZBase
    {
    }

    /// <summary>Plain stand-in: no key library.</summary>
    public class ZZHDKeyLib : ZZBase
    {
    }
}
