// Stand-in for the application framework's web UI (Ixlelin.Framework.UI, .Component), which can't be had:
// event dispatch, the window and its form, controls, lookup, list and toolbar, written as plain HTML.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using Dot.StreamObject;
using Ixlelin.Framework.Business;
using Ixlelin.Framework.Component;

namespace Ixlelin.Framework.UI
{
    public class BaseAction : ZZBase
    {
        public string ZZEventArgs = "";
        public string ZZVIEW_STATUS_CODE = "";

        public virtual void OnInit(HttpContext objHttpContext)
        {
        }

        /// <summary>Dispatches ZZEventArgs, "ACTION" or "ACTION;CODE", to its handler.</summary>
        public virtual void Process()
        {
            string[] args = (ZZEventArgs ?? "").Split(new[] { ';' }, 2);
            string code = args.Length > 1 ? args[1] : "";
            switch (args[0])
            {
                case "": break;
                case "RETRIEVE": OnRetrieve(code); break;
                case "DEFAULT": OnDefault(); break;
                case "ADDNEW": OnAddNew(); break;
                case "UPDATE": OnUpdate(); break;
                case "DELETE": OnDelete(); break;
                default: OnUserDef(args[0], code); break;
            }
        }

        public virtual void Render(HtmlTextWriter objTextWriter)
        {
        }

        public virtual void OnRetrieve(string cDefined_Code)
        {
        }

        public virtual void OnDefault()
        {
        }

        public virtual void OnUpdate()
        {
        }

        public virtual void OnAddNew()
        {
        }

        public virtual void OnDelete()
        {
        }

        public virtual void OnUserDef(string cAction_Code, string cDefined_Code)
        {
        }
    }

    /// <summary>The request's fields; a missing one reads "".</summary>
    public class XStatus : VContexts
    {
        public void OnInit(HttpContext objHttpContext)
        {
            foreach (string key in objHttpContext.Request.QueryString.AllKeys.Where(key => key != null))
                this[key] = objHttpContext.Request.QueryString[key];
        }
    }

    /// <summary>The panel contexts: values by panel and key.</summary>
    public class WebPanels
    {
        private readonly VContexts _Values = new VContexts();
        private readonly Dictionary<string, VContexts> _Contexts = new Dictionary<string, VContexts>();

        public string this[string panel, string key]
        {
            get { return _Values[panel + "|" + key]; }
            set { _Values[panel + "|" + key] = value; }
        }

        public VContexts getVContexts(string panel, string key)
        {
            return _Contexts.TryGetValue(panel + "|" + key, out VContexts value) ? value : new VContexts();
        }

        public void setValue(string panel, string key, VContexts value)
        {
            _Contexts[panel + "|" + key] = value;
        }
    }

    /// <summary>Hands a window its panel contexts, kept in memory between the requests of one live block.</summary>
    public class dbTab : ZZBase
    {
        private static readonly Dictionary<string, WebPanels> _Stores = new Dictionary<string, WebPanels>();
        public WebPanels Panels;

        public void Create()
        {
            string liveBlock = ZZGeneral.XRequest("ZZLiveBlock");
            if (!_Stores.TryGetValue(liveBlock, out Panels)) _Stores[liveBlock] = Panels = new WebPanels();
        }
    }

    public class XForm : ZZBase
    {
        public List<AComponent> Objects = new List<AComponent>();
        public List<AComponent> AuthObjects = new List<AComponent>();
        public List<string> Depends = new List<string>();

        public void AddObject(AComponent component)
        {
            Objects.Add(component);
        }

        public void AuthObject(AComponent component)
        {
            AuthObjects.Add(component);
        }

        public void AddXDepend(List<string> depends)
        {
            Depends.AddRange(depends);
        }
    }

    public class WebLookup : ZZBase
    {
        public string Name = "Txt_LookUp";
        public string Text = "";
        public string UGET_CODE = "";
        public WebOption XWebOption = new WebOption();
    }

    /// <summary>A column picker; hidden, it still posts its value, the first option when none is chosen.</summary>
    public class WebOption : ZZBase
    {
        private readonly List<string[]> _Options = new List<string[]>();
        public string Name = "";
        public string Text = "";
        public string STATUS_CODE = "";
        public string VIEW_STATUS_CODE = "";
        public string VIEW_STAGEU_CODE = "";

        public void Add(string key, string caption)
        {
            _Options.Add(new[] { key, caption });
        }

        internal void Render(HtmlTextWriter writer)
        {
            if (STATUS_CODE == "HIDDEN")
            {
                string value = Text != "" || _Options.Count == 0 ? Text : _Options[0][0];
                writer.Write("<input type=\"hidden\" name=\"{0}\" value=\"{1}\"/>", Name, HttpUtility.HtmlAttributeEncode(value));
                return;
            }
            writer.Write("<select name=\"{0}\">", Name);
            foreach (string[] option in _Options)
                writer.Write("<option value=\"{0}\"{2}>{1}</option>", HttpUtility.HtmlAttributeEncode(option[0]), HttpUtility.HtmlEncode(option[1]), option[0] == Text ? " selected" : "");
            writer.Write("</select>");
        }
    }

    /// <summary>The list: the rows of a stored query, PageSize a page, each with a pick that carries its PK_DATA.</summary>
    public class WebCellsPanel : ZZBase
    {
        private readonly List<Action<ZZQLite>> _Clauses = new List<Action<ZZQLite>>();
        private readonly List<string[]> _Rows = new List<string[]>();
        private List<AttributeMapping> _Columns = new List<AttributeMapping>();
        public string ZZMUKI_EDITION = "";
        public string Name = "";
        public string USQL_CODE = "";
        public string STATUS_CODE = "";
        public string VIEW_STATUS_CODE = "";
        public string VIEW_STAGEU_CODE = "";
        public string ZZEventArgs = "";
        public string Pointer_Value = "";
        public bool IsRender;
        public bool WxfLook_Up;
        public int PageSize;
        /// <summary>PAGE: the page shown, from 1.</summary>
        public VContexts VIEW_STATUS = new VContexts();

        public void OnInit(HttpContext objHttpContext)
        {
            VIEW_STATUS["PAGE"] = objHttpContext.Request.QueryString[Name + "_PAGE"] ?? "1";
        }

        /// <summary>The column equals the value; skipped when the value is empty.</summary>
        public void AddSimpleWhereClause(string table, string column, string value)
        {
            if (!string.IsNullOrEmpty(value)) _Clauses.Add(query => query.AddEqualClause(table + "." + column, value));
        }

        public void AddXWhereClause(string kind, string columns, string text)
        {
            _Clauses.Add(query => query.AddXWhereClause(kind, columns, text));
        }

        public void Process()
        {
            var statement = new ZZSQLStatement { Trans = Trans };
            statement.Process(USQL_CODE);
            ZZQLite query = statement.oZZQLite;
            _Clauses.ForEach(clause => clause(query));
            query.Make();
            _Columns = query.AttributeMappings;
            var rows = new QueryRows(Trans) { CommandText = query.SQLStatement };
            rows.Open();
            var column = new ZZCOLUMN { Trans = Trans };
            _Rows.Clear();
            for (; !rows.EOF; rows.MoveNext())
            {
                var cells = new List<string>();
                var keys = new List<string>();
                for (int i = 0; i < _Columns.Count; i++)
                {
                    cells.Add(Convert.ToString(rows[i]));
                    column.getDefault(_Columns[i].TableName, _Columns[i].ColumnName);
                    if (column.PK_COLUMN_BIT) keys.Add(ZZGeneral.Base64Encoder(_Columns[i].ColumnName + "=" + cells[i]));
                }
                cells.Insert(0, string.Join("|", keys));
                _Rows.Add(cells.ToArray());
            }
        }

        internal void Render(HtmlTextWriter writer)
        {
            int pages = Math.Max(1, (_Rows.Count + PageSize - 1) / PageSize);
            int page = Math.Min(Math.Max(1, VIEW_STATUS.getInteger("PAGE")), pages);
            writer.Write("<table class=\"list\"><tr><th></th>");
            foreach (AttributeMapping column in _Columns) writer.Write("<th>{0}</th>", column.ColumnName);
            writer.Write("</tr>");
            foreach (string[] row in _Rows.Skip((page - 1) * PageSize).Take(PageSize))
            {
                writer.Write("<tr{0}><td><a href=\"#\" onclick=\"return ev('RETRIEVE;PICKUP','VIEW','VIEW','{1}')\">Pick</a></td>",
                    row[0] == Pointer_Value ? " class=\"mark\"" : "", row[0]);
                foreach (string cell in row.Skip(1)) writer.Write("<td>{0}</td>", HttpUtility.HtmlEncode(cell));
                writer.Write("</tr>");
            }
            writer.Write("</table><p>Page");
            for (int i = 1; i <= pages; i++)
                writer.Write(i == page ? " {1}" : " <a href=\"#\" onclick=\"document.forms[0].{0}_PAGE.value={1};return ev('','','','')\">{1}</a>", Name, i);
            writer.Write("<input type=\"hidden\" name=\"{0}_PAGE\" value=\"{1}\"/></p>", Name, page);
        }
    }

    /// <summary>Buttons: caption, event, status and stage that the event leads to.</summary>
    public class WebBTNS
    {
        public List<string[]> Buttons = new List<string[]>();

        internal void Render(HtmlTextWriter writer)
        {
            writer.Write("<p class=\"toolbar\">");
            foreach (string[] button in Buttons)
                writer.Write("<button type=\"button\" onclick=\"return ev('{1}','{2}','{3}','')\">{0}</button> ", button[0], button[1], button[2], button[3]);
            writer.Write("</p>");
        }
    }

    /// <summary>Button sets by BTNS_CODE; the set UPDATE is the maintenance toolbar, other sets have none here.</summary>
    public class ZZBTNS : ZZBase
    {
        public string BTNS_CODE = "";
        public string BTN_CLASS_CODE = "";
        public string DATA_STATUS_CODE = "";
        public string VIEW_STAGEU_CODE = "";
        public WebBTNS XWebBTNS = new WebBTNS();

        public void Process()
        {
            if (!BTNS_CODE.Split(';').Contains("UPDATE")) return;
            foreach (string button in new[] { "First,RETRIEVE;FIRST,VIEW,VIEW", "Prev,RETRIEVE;PREV,VIEW,VIEW", "Next,RETRIEVE;NEXT,VIEW,VIEW",
                "Last,RETRIEVE;LAST,VIEW,VIEW", "Cancel,RETRIEVE;CANCEL,VIEW,VIEW", "New,DEFAULT,ADDNEW,ADDNEW", "Add,ADDNEW,VIEW,VIEW",
                "Edit,,UPDATE,UPDATE", "Save,UPDATE,VIEW,VIEW", "Delete,DELETE,VIEW,VIEW" })
                XWebBTNS.Buttons.Add(button.Split(','));
        }
    }

    public class dbToolbar : ZZBTNS
    {
    }

    /// <summary>The page: exceptions, lookup, toolbar, form, list and the status fields of the next post.</summary>
    public class Window : ZZBase
    {
        private const string Script = "function ev(a,s,g,o){var f=document.forms[0];f.ZZEventArgs.value=a;f.ZZEventStatus.value=s;"
            + "f.ZZEventStage.value=g;f.ZZEventOpts.value=o;if(!a&&s)f.ZZVIEW_STATUS_CODE.value=s;f.submit();return false;}";
        private WebPanels _Panels;
        private WebLookup _Lookup = new WebLookup();
        private XForm _Form = new XForm();
        private WebCellsPanel _List;
        private WebBTNS _Toolbar = new WebBTNS();
        public string LOGON_LANG = "";
        public string VIEW_STATUS_CODE = "";
        public string VIEW_STAGEU_CODE = "";
        public string Template = "";
        public XStatus WindowsStatus = new XStatus();
        public List<LogisticException> Exceptions = new List<LogisticException>();

        public void AddPanels(WebPanels panels)
        {
            _Panels = panels;
        }

        public void AddLookUp(WebLookup lookup)
        {
            _Lookup = lookup;
        }

        public void AddWebForm(XForm form)
        {
            _Form = form;
        }

        public void AddWxfPanel(WebCellsPanel list)
        {
            _List = list;
        }

        public void AddToolBar(WebBTNS toolbar)
        {
            _Toolbar = toolbar;
        }

        /// <summary>Loads the posted values into the controls, the lookup box and the column picker.</summary>
        public void OnInit(HttpContext objHttpContext)
        {
            System.Collections.Specialized.NameValueCollection request = objHttpContext.Request.QueryString;
            foreach (AComponent component in _Form.Objects.Concat(_Form.AuthObjects))
                component.Text = request[component.Name] ?? component.Text;
            _Lookup.Text = request[_Lookup.Name] ?? _Lookup.Text;
            _Lookup.XWebOption.Text = request[_Lookup.XWebOption.Name] ?? _Lookup.XWebOption.Text;
        }

        public void Render(HtmlTextWriter writer)
        {
            writer.Write("<!DOCTYPE html><html><head><meta charset=\"utf-8\"/><title>" + UID_CODE + "</title><script>" + Script + "</script><style>tr.mark{background:#ff9}</style></head>");
            writer.Write("<body><form method=\"post\" action=\"?\"><h1><a href=\"#\" onclick=\"return ev('RETRIEVE;ACTIVETAB','VIEW','VIEW','')\">{0}</a></h1>", UID_CODE);
            foreach (LogisticException exception in Exceptions)
                writer.Write("<p class=\"error\">{0} {1} {2}</p>", HttpUtility.HtmlEncode(exception.Name), HttpUtility.HtmlEncode(exception.Logistic), HttpUtility.HtmlEncode(exception.Refx));
            writer.Write("<p><input name=\"{0}\" value=\"{1}\"/>", _Lookup.Name, HttpUtility.HtmlAttributeEncode(_Lookup.Text));
            _Lookup.XWebOption.Render(writer);
            writer.Write("<button type=\"button\" onclick=\"return ev('RETRIEVE;LOOKUP','VIEW','VIEW','')\">Lookup</button></p>");
            _Toolbar.Render(writer);
            writer.Write("<table class=\"form\">");
            foreach (AComponent component in _Form.Objects.OrderBy(component => component.Index).Concat(_Form.AuthObjects))
                component.Render(writer, VIEW_STATUS_CODE);
            writer.Write("</table>");
            if (_List != null) _List.Render(writer);
            foreach (string field in new[] { "ZZLiveBlock", "ZZVIEW_STATUS_CODE", "ZZVIEW_STAGEU_CODE" })
                writer.Write("<input type=\"hidden\" name=\"{0}\" value=\"{1}\"/>", field, HttpUtility.HtmlAttributeEncode(WindowsStatus[field]));
            writer.Write("<input type=\"hidden\" name=\"IsPostBack\" value=\"1\"/>");
            foreach (string field in new[] { "ZZEventArgs", "ZZEventStatus", "ZZEventStage", "ZZEventOpts" })
                writer.Write("<input type=\"hidden\" name=\"{0}\" value=\"\"/>", field);
            writer.Write("</form></body></html>");
        }
    }
}

namespace Ixlelin.Framework.Component
{
    /// <summary>A form control: editable when the view status is one of its STATUS_CODEs, only a hidden
    /// value for HIDDEN, read-only otherwise (its value still posted).</summary>
    public class AComponent
    {
        public string Name = "";
        public string Text = "";
        public string Caption = "";
        public string STATUS_CODE = "";
        public string OnBlurEvents = "";
        public int Length;
        public int Height;
        public int Decimal_Point;
        public int COLSPAN;
        public int ROWSPAN;
        public int Index;
        public bool Compulsory;
        public bool NEW_LINE;
        public bool NEW_CELL;
        public bool LINE_REVEAL;

        /// <summary>The input type when editable; "" for never editable.</summary>
        protected virtual string InputType
        {
            get { return "text"; }
        }

        internal void Render(HtmlTextWriter writer, string viewStatus)
        {
            string value = HttpUtility.HtmlAttributeEncode(Text);
            if (STATUS_CODE == "HIDDEN" || this is WebHideBox)
            {
                writer.Write("<input type=\"hidden\" name=\"{0}\" value=\"{1}\"/>", Name, value);
                return;
            }
            writer.Write("<tr><td>{0}{1}</td><td>", HttpUtility.HtmlEncode(Caption), Compulsory ? " *" : "");
            if (viewStatus == "" || InputType == "" || !STATUS_CODE.Split(',').Contains(viewStatus))
                writer.Write("{1}<input type=\"hidden\" name=\"{0}\" value=\"{1}\"/>", Name, value);
            else if (InputType == "checkbox")
                writer.Write("<input type=\"checkbox\" name=\"{0}\" value=\"True\"{1}/>", Name, XConvert.Truth(Text) ? " checked" : "");
            else
                writer.Write("<input type=\"{0}\" name=\"{1}\" value=\"{2}\"{3}/>", InputType, Name, value, Length > 0 ? " maxlength=\"" + Length + "\"" : "");
            writer.Write("</td></tr>");
        }
    }

    public class WebTextBox : AComponent
    {
    }

    public class WebCheckBox : AComponent
    {
        protected override string InputType
        {
            get { return "checkbox"; }
        }
    }

    public class WebDateBox : AComponent
    {
        protected override string InputType
        {
            get { return "date"; }
        }
    }

    public class WebFloatBox : AComponent
    {
        protected override string InputType
        {
            get { return "number"; }
        }
    }

    public class WebCaption : AComponent
    {
        protected override string InputType
        {
            get { return ""; }
        }
    }

    public class WebHideBox : AComponent
    {
    }
}
