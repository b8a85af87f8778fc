/*
 * Each test rebuilds the SQLite database and then drives the UID02603E panel the way a host page
 * would. Run puts every field of a request into the query string, sets HttpContext.Current, and
 * calls OnInit, Process and Render in that order, returning the HTML. Live, Event and Form build
 * those query strings. Results are read back from the HTML through Value and Picks, or from the
 * database through Sql. Parallel runs are turned off because every test uses the same database
 * file and the static HttpContext.Current.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using System.Web;
using System.Web.UI;
using Dot.StreamObject;
using Ixlelin.Framework;
using Ixlelin.Framework.Business;
using Ixlelin.UserPanel;
using Mono.Data.Sqlite;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Ixlelin.UserPanel.Tests
{
    /// <summary>Drives panel UID02603E as the host page does, on a database made anew for each test.</summary>
    public class PanelTests
    {
        /// <summary>
        /// Prefix for a postback inside the live block DEMO. Without IsPostBack the request is a
        /// first load, and without ZZLiveBlock the panel refuses every action, as
        /// WithoutLiveSessionEveryActionIsRefused checks.
        /// </summary>
        private const string Live = "ZZLiveBlock=DEMO&IsPostBack=1&";

        /// <summary>
        /// xUnit makes a new instance for each test, so every test starts from a deleted file that
        /// is then filled by the two scripts, in this order.
        /// </summary>
        public PanelTests()
        {
            File.Delete(ZZGeneral.DbName());
            Sql(File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "framework.sql")));
            Sql(File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "UID02603E.sql")));
        }

        private static string Sql(string sql, params object[] values)
        {
            using (var connection = new SqliteConnection("Data Source=" + ZZGeneral.DbName()))
            {
                connection.Open();
                SqliteCommand command = connection.CreateCommand();
                command.CommandText = sql;
                for (int i = 0; i < values.Length; i++) command.Parameters.AddWithValue("@p" + i, values[i]);
                return Convert.ToString(command.ExecuteScalar());
            }
        }

        /// <summary>
        /// Each code becomes a row of role R with value "v" plus the code and name "n" plus the
        /// code. For example, "B" stores vB and nB, which is why assertions look for cells such as
        /// &lt;td&gt;vA&lt;/td&gt;.
        /// </summary>
        private static void Rows(params string[] codes)
        {
            foreach (string code in codes)
                Sql("INSERT INTO ZNVARTBM (ROLE_CODE, VART_CODE, VART_VALUE, VART_NAME01) VALUES ('R', @p0, @p1, @p2)", code, "v" + code, "n" + code);
        }

        /// <summary>OnInit, Process and Render on an HttpContext of the request's fields, as the host does.</summary>
        private static string Run(string query)
        {
            // One writer serves both the response and the HtmlTextWriter, so anything written
            // either way ends up in the returned string.
            var writer = new StringWriter();
            var context = new HttpContext(new HttpRequest("", "http://127.0.0.1/", query), new HttpResponse(writer));
            // Only OnInit receives the context. Process and Render take no argument and can reach
            // the request only through HttpContext.Current.
            HttpContext.Current = context;
            var panel = new UID02603EUI();
            panel.OnInit(context);
            panel.Process();
            panel.Render(new HtmlTextWriter(writer));
            return writer.ToString();
        }

        private static string Form(string code, string value = "", string name = "", bool active = false)
        {
            // Form("B") yields the role R, code B, and empty value and name. ACTIVE_BIT is added
            // only when active is set, the same way an unchecked checkbox posts nothing.
            return "Txt_ZNVARTBM_ROLE_CODE=R&Txt_ZNVARTBM_VART_CODE=" + code + "&Txt_ZNVARTBM_VART_VALUE=" + value
                + "&Txt_ZNVARTBM_VART_NAME01=" + name + (active ? "&Txt_ZNVARTBM_ACTIVE_BIT=True" : "");
        }

        private static string Value(string page, string name)
        {
            // Takes the first element whose name attribute is directly followed by value, and
            // returns "" when none matches. This reads hidden inputs and editable inputs alike,
            // because both are written as name then value.
            return HttpUtility.HtmlDecode(Regex.Match(page, "name=\"" + name + "\" value=\"([^\"]*)\"").Groups[1].Value);
        }

        private static string Event(string args, string form = "", string status = "VIEW")
        {
            // The same status is posted as both ZZEventStatus and ZZEventStage. Form fields are
            // appended as given, without encoding.
            return Run(Live + "ZZEventArgs=" + HttpUtility.UrlEncode(args) + "&ZZEventStatus=" + status + "&ZZEventStage=" + status + "&" + form);
        }

        private static int Picks(string page)
        {
            // In the rendered page this text appears only in the pick link of each list row, so
            // the count equals the number of rows shown on the current page.
            return Regex.Matches(page, "RETRIEVE;PICKUP").Count;
        }

        /// <summary>
        /// A first load without IsPostBack. The starred captions mark compulsory fields, and "Added
        /// on" and "Changed by" are audit captions.
        /// </summary>
        [Fact]
        public void OpenShowsCaptionsFormLookupToolbarListAndAuditCaptions()
        {
            Rows("A");
            string page = Run("ZZLiveBlock=DEMO");
            foreach (string part in new[] { "Role *", "Setting code *", "Value", "Name", "Active *", "name=\"Txt_LookUp\"", ">First<", ">Delete<", "<td>vA</td>", "Added on", "Changed by" })
                Assert.Contains(part, page);
        }

        [Fact]
        public void BrowseFollowsVartCodeOrder()
        {
            // Rows are inserted as B, A, C, so the expected order has to come from VART_CODE
            // rather than from insertion order.
            Rows("B", "A", "C");
            Assert.Equal("A", Value(Event("RETRIEVE;FIRST"), "Txt_ZNVARTBM_VART_CODE"));
            Assert.Equal("C", Value(Event("RETRIEVE;LAST"), "Txt_ZNVARTBM_VART_CODE"));
            // NEXT, PREV and CANCEL take their position from the posted code B, not from any
            // earlier request.
            Assert.Equal("C", Value(Event("RETRIEVE;NEXT", Form("B")), "Txt_ZNVARTBM_VART_CODE"));
            Assert.Equal("A", Value(Event("RETRIEVE;PREV", Form("B")), "Txt_ZNVARTBM_VART_CODE"));
            Assert.Equal("A", Value(Event("RETRIEVE;CANCEL", Form("B")), "Txt_ZNVARTBM_VART_CODE"));
            // Moving past the last row reports DataEOF and keeps showing C. Moving before the
            // first row reports DataBOF.
            string end = Event("RETRIEVE;NEXT", Form("C"));
            Assert.Contains("VART_CODE DataEOF", end);
            Assert.Equal("C", Value(end, "Txt_ZNVARTBM_VART_CODE"));
            Assert.Contains("VART_CODE DataBOF", Event("RETRIEVE;PREV", Form("A")));
        }

        [Fact]
        public void BrowseReversedBySettingAndBlankOnEmptyTable()
        {
            Assert.Contains("VART_CODE DataBlank", Event("RETRIEVE;FIRST"));
            Rows("A", "B");
            // With ZZOrderByAsc set to NO the order flips: FIRST gives B, and NEXT from B gives A.
            Sql("INSERT INTO ZZSETTING VALUES ('ZZOrderByAsc', 'NO')");
            Assert.Equal("B", Value(Event("RETRIEVE;FIRST"), "Txt_ZNVARTBM_VART_CODE"));
            Assert.Equal("A", Value(Event("RETRIEVE;NEXT", Form("B")), "Txt_ZNVARTBM_VART_CODE"));
        }

        [Fact]
        public void LookupFindsAnyColumnAndFiltersTheList()
        {
            Rows("A", "B", "C");
            Sql("UPDATE ZNVARTBM SET VART_NAME01 = 'the needle' WHERE VART_CODE = 'B'");
            // Both A and B contain "needle", but A is given to LOGON_ID OTHER. So only B is shown
            // and listed, which means one pick.
            Sql("UPDATE ZNVARTBM SET VART_NAME01 = 'needle too', LOGON_ID = 'OTHER' WHERE VART_CODE = 'A'");
            string page = Event("RETRIEVE;LOOKUP", "Txt_LookUp=needle&Txt_Quick_Field=ZZLOOKUP_ANY_COLUMN");
            Assert.Equal("B", Value(page, "Txt_ZNVARTBM_VART_CODE"));
            Assert.Equal(1, Picks(page));
            Assert.Contains("<td>the needle</td>", page);
            // With no ZZLOOKUP_ANY_COLUMN setting, the column picker renders as a hidden input.
            // The next test sets it to NO and gets a select instead.
            Assert.DoesNotContain("<select", page);
        }

        [Fact]
        public void LookupSearchesTheChosenColumnOrVartCode()
        {
            Rows("AX", "BX", "XC");
            Sql("INSERT INTO ZZSETTING VALUES ('ZZLOOKUP_ANY_COLUMN', 'NO')");
            // Of the values vAX, vBX and vXC, only vXC holds "C", so only XC is shown and listed.
            string page = Event("RETRIEVE;LOOKUP", "Txt_LookUp=C&Txt_Quick_Field=ZNVARTBM.VART_VALUE");
            Assert.Contains("<select name=\"Txt_Quick_Field\">", page);
            Assert.Equal("XC", Value(page, "Txt_ZNVARTBM_VART_CODE"));
            Assert.Equal(1, Picks(page));
            // With no column posted, the test expects "B" to find BX.
            Assert.Equal("BX", Value(Event("RETRIEVE;LOOKUP", "Txt_LookUp=B"), "Txt_ZNVARTBM_VART_CODE"));
        }

        [Fact]
        public void PickupShowsThePickedRowAndMarksIt()
        {
            Rows("A", "B=1", "C");
            // The key is built by the entity itself. It is URL-encoded so that any characters it
            // contains, such as the '=' in "B=1", survive the query string.
            string key = new UID02603EE { ROLE_CODE = "R", VART_CODE = "B=1" }.PK_DATA;
            string page = Event("RETRIEVE;PICKUP", "ZZEventOpts=" + HttpUtility.UrlEncode(key));
            Assert.Equal("B=1", Value(page, "Txt_ZNVARTBM_VART_CODE"));
            Assert.Equal("vB=1", Value(page, "Txt_ZNVARTBM_VART_VALUE"));
            // The list marks only the row whose key equals Pointer_Value, so this line checks that
            // the pick also set the pointer.
            Assert.Contains("<tr class=\"mark\"><td><a href=\"#\" onclick=\"return ev('RETRIEVE;PICKUP','VIEW','VIEW','" + key + "')", page);
        }

        [Fact]
        public void ActiveTabRestoresLookupColumnAndStage()
        {
            Rows("A", "B");
            // The lookup runs in one request. ACTIVETAB runs in a later one that posts neither
            // Txt_LookUp nor a column, so both values must come back from the panel contexts kept
            // for live block DEMO.
            Event("RETRIEVE;LOOKUP", "Txt_LookUp=B&Txt_Quick_Field=ZZLOOKUP_ANY_COLUMN");
            string page = Run(Live + "ZZEventArgs=RETRIEVE;ACTIVETAB&ZZEventStatus=VIEW");
            Assert.Equal("B", Value(page, "Txt_LookUp"));
            Assert.Equal("ZZLOOKUP_ANY_COLUMN", Value(page, "Txt_Quick_Field"));
            Assert.Equal("VIEW", Value(page, "ZZVIEW_STAGEU_CODE"));
            // One pick shows the list is still filtered to B.
            Assert.Equal(1, Picks(page));
        }

        [Fact]
        public void ActiveTabAfterLookupWithoutColumnKeepsNoColumn()
        {
            Rows("A", "B");
            Event("RETRIEVE;LOOKUP", "Txt_LookUp=B");
            string page = Run(Live + "ZZEventArgs=RETRIEVE;ACTIVETAB&ZZEventStatus=VIEW");
            Assert.Equal("B", Value(page, "Txt_LookUp"));
            // The picker still reads ZZLOOKUP_ANY_COLUMN, yet both rows are listed (two picks), so
            // no column filter was restored.
            Assert.Equal("ZZLOOKUP_ANY_COLUMN", Value(page, "Txt_Quick_Field"));
            Assert.Equal(2, Picks(page));
        }

        [Fact]
        public void NewRecordTakesDefaultsAndOpensTheKeys()
        {
            // ZZDEFAULT supplies "def" for VART_VALUE and "YES" for ACTIVE_BIT. The second value
            // renders as a checked box.
            Sql("INSERT INTO ZZDEFAULT VALUES ('UID02603E', 'VART_VALUE', 'def'), ('UID02603E', 'ACTIVE_BIT', 'YES')");
            string page = Event("DEFAULT", "", "ADDNEW");
            // In status ADDNEW the key field is an empty editable input, and its maxlength of 20
            // comes from the control's Length.
            Assert.Contains("<input type=\"text\" name=\"Txt_ZNVARTBM_VART_CODE\" value=\"\" maxlength=\"20\"/>", page);
            Assert.Contains("<input type=\"text\" name=\"Txt_ZNVARTBM_VART_VALUE\" value=\"def\"", page);
            Assert.Contains("name=\"Txt_ZNVARTBM_ACTIVE_BIT\" value=\"True\" checked", page);
        }

        [Fact]
        public void AddStoresTheRowWithAuditColumns()
        {
            string page = Event("ADDNEW", Form("A", "1", "one", true));
            Assert.DoesNotContain("class=\"error\"", page);
            // Storing the row sets ACTIVE_BIT to 1, ZADD_USER to ADMIN and LOGON_ID to Everyone.
            Assert.Equal("1|one|1|ADMIN|Everyone", Sql("SELECT VART_VALUE || '|' || VART_NAME01 || '|' || ACTIVE_BIT || '|' || ZADD_USER || '|' || LOGON_ID FROM ZNVARTBM WHERE VART_CODE = 'A'"));
            // Only the first ten characters, the date part, of ZADD_DATE are compared with today.
            Assert.Equal(DateTime.Now.ToString("yyyy-MM-dd"), Sql("SELECT substr(ZADD_DATE, 1, 10) FROM ZNVARTBM"));
            Assert.Equal("ADMIN", Value(page, "Txt_ZNVARTBM_UZADD_USER"));
        }

        [Fact]
        public void AddRefusesMissingOrExistingKeysAndStoresNothing()
        {
            Rows("A");
            // The cases are a blank VART_CODE, a post with no ROLE_CODE at all, and a code A that
            // already exists. The count of 1 and the value vA afterwards show nothing was written.
            Assert.Contains("VART_CODE DataMiss", Event("ADDNEW", Form("")));
            Assert.Contains("ROLE_CODE DataMiss", Event("ADDNEW", "Txt_ZNVARTBM_VART_CODE=B"));
            Assert.Contains("VART_CODE DataExist A", Event("ADDNEW", Form("A", "new")));
            Assert.Equal("1|vA", Sql("SELECT count(*) || '|' || max(VART_VALUE) FROM ZNVARTBM"));
        }

        [Fact]
        public void EditThenSaveChangesTheRow()
        {
            Rows("A");
            // Edit sends no event: the toolbar's Edit button has empty args and status UPDATE, so
            // the page script only sets ZZVIEW_STATUS_CODE. This request posts exactly that.
            string edit = Run(Live + "ZZVIEW_STATUS_CODE=UPDATE&" + Form("A", "vA", "nA"));
            Assert.Contains("<input type=\"text\" name=\"Txt_ZNVARTBM_VART_VALUE\"", edit);
            // While updating, the value is editable but the key is shown as text plus a hidden
            // input, so it cannot be changed.
            Assert.Contains("A<input type=\"hidden\" name=\"Txt_ZNVARTBM_VART_CODE\" value=\"A\"/>", edit);
            string page = Event("UPDATE", Form("A", "2", "two", true));
            Assert.DoesNotContain("class=\"error\"", page);
            Assert.Equal("2|two|1|ADMIN", Sql("SELECT VART_VALUE || '|' || VART_NAME01 || '|' || ACTIVE_BIT || '|' || ZCHG_USER FROM ZNVARTBM"));
            Assert.Equal(DateTime.Now.ToString("yyyy-MM-dd"), Sql("SELECT substr(ZCHG_DATE, 1, 10) FROM ZNVARTBM"));
            // Saving a code that is not in the table reports DataNotFd.
            Assert.Contains("VART_CODE DataNotFd", Event("UPDATE", Form("GONE", "3")));
        }

        [Fact]
        public void DeleteRemovesTheRowAndShowsTheNext()
        {
            Rows("A", "B", "C");
            // After B is deleted, the page moves on to C. Deleting B a second time reports
            // DataNotFd.
            string page = Event("DELETE", Form("B"));
            Assert.Equal("0", Sql("SELECT count(*) FROM ZNVARTBM WHERE VART_CODE = 'B'"));
            Assert.Equal("C", Value(page, "Txt_ZNVARTBM_VART_CODE"));
            Assert.Contains("VART_CODE DataNotFd", Event("DELETE", Form("B")));
        }

        [Fact]
        public void UserDefinedActionReturnsEntityAndStatus()
        {
            // PRINT is not one of the named actions, so the stub dispatch sends it to OnUserDef.
            // The page keeps status UPDATE and the posted value.
            string page = Event("PRINT;LABEL", Form("A", "1"), "UPDATE");
            Assert.Equal("UPDATE", Value(page, "ZZVIEW_STATUS_CODE"));
            Assert.Contains("<input type=\"text\" name=\"Txt_ZNVARTBM_VART_VALUE\" value=\"1\"", page);
        }

        [Fact]
        public void SearchGivesTheMatchingRowsWithTheirKeys()
        {
            Rows("A", "B1", "B2");
            var trans = new StreamContext(ZZGeneral.DbName());
            // Search is called on the model directly, with no UI involved.
            var model = new UID02603EM { Trans = trans, ZZLOGON_ID = "ADMIN" };
            model.Initialize();
            var args = new XEventArgs();
            args.Data["T1"] = "ZNVARTBM.VART_CODE";
            // T1 and V1 filter VART_CODE by "B". T2 names a second column without a V2.
            args.Data["V1"] = "B";
            args.Data["T2"] = "ZNVARTBM.VART_VALUE";
            Wxf grid = model.Search(args, new UID02603EE()).Wxf;
            Assert.Equal(new object[] { "B1", "B2" }, grid.Rows.ConvertAll(row => row["VART_CODE"]));
            Assert.Equal(new UID02603EE { ROLE_CODE = "R", VART_CODE = "B1" }.PK_DATA, grid.Rows[0]["PK_DATA"]);
            Assert.Equal(5, grid.Columns.Count);
            // Now twelve rows match "B" (B1 to B12), so Top of 11 gives 11 rows.
            Rows("B3", "B4", "B5", "B6", "B7", "B8", "B9", "B10", "B11", "B12");
            args.Top = 11;
            Assert.Equal(11, model.Search(args, new UID02603EE()).Wxf.Rows.Count);
        }

        [Fact]
        public void CustomFieldsBecomeControlsByType()
        {
            // The types D, L, N and "" should become date, checkbox, number and text inputs. The
            // caption comes from ZZCAPTION through LABEL_ID when one is set, and otherwise from
            // CDF_NAME01.
            Sql("INSERT INTO ZZCDF (UID_CODE, CDF_CODE, CDF_TP_CODE, LABEL_ID, CDF_NAME01, ORDINAL) VALUES "
                + "('UID02603E', 'DUE', 'D', 'lbl_DUE', '', 1), ('UID02603E', 'OK', 'L', '', 'Checked', 2), "
                + "('UID02603E', 'QTY', 'N', '', 'Quantity', 3), ('UID02603E', 'NOTE', '', '', 'Note', 4), ('UID02603E', 'X', 'N', '', 'Other', 5)");
            Sql("INSERT INTO ZZCAPTION VALUES ('UID02603E', 'lbl_DUE', 'Due on')");
            string page = Event("DEFAULT", "", "ADDNEW");
            // The regex also fixes the order of the controls, which follows ORDINAL.
            Assert.Matches("Due on</td><td><input type=\"date\" name=\"Txt_CDF_DUE\".*Checked</td><td><input type=\"checkbox\" name=\"Txt_CDF_OK\""
                + ".*Quantity</td><td><input type=\"number\" name=\"Txt_CDF_QTY\".*Note</td><td><input type=\"text\" name=\"Txt_CDF_NOTE\"", page);
        }

        [Fact]
        public void WithoutLiveSessionEveryActionIsRefused()
        {
            Rows("A");
            // These requests have no ZZLiveBlock. Each action should be refused with its own right
            // code.
            string anonymous = "IsPostBack=1&ZZEventStatus=VIEW&" + Form("A", "changed") + "&ZZEventArgs=";
            Assert.Contains("UID02603E NotAccessRight", Run(anonymous + "RETRIEVE;FIRST"));
            // The code is switched to B so that adding would otherwise succeed, and the refusal is
            // not hidden behind a DataExist for A.
            Assert.Contains("UID02603E NotAddnewRight", Run(anonymous.Replace("=A&", "=B&") + "ADDNEW"));
            Assert.Contains("UID02603E NotUpdateRight", Run(anonymous + "UPDATE"));
            Assert.Contains("UID02603E NotDeleteRight", Run(anonymous + "DELETE"));
            // The table still holds one row with its original value, and audit captions are not
            // shown.
            Assert.Equal("1|vA", Sql("SELECT count(*) || '|' || max(VART_VALUE) FROM ZNVARTBM"));
            Assert.DoesNotContain("Added on", Run(anonymous));
        }

        [Fact]
        public void LinkOpensWithItsKeyOnFirstLoadOnly()
        {
            // On a first load, the lnk_ fields open the linked record.
            string page = Run("ZZLiveBlock=DEMO&lnk_ZNVARTBM_ROLE_CODE=R&lnk_ZNVARTBM_VART_CODE=K");
            Assert.Equal("R", Value(page, "Txt_ZNVARTBM_ROLE_CODE"));
            Assert.Equal("K", Value(page, "Txt_ZNVARTBM_VART_CODE"));
            // On a postback, the posted Txt_ value P wins over the link's K.
            Assert.Equal("P", Value(Run(Live + "lnk_ZNVARTBM_VART_CODE=K&Txt_ZNVARTBM_VART_CODE=P"), "Txt_ZNVARTBM_VART_CODE"));
        }

        [Fact]
        public void ListShowsFifteenRowsAPage()
        {
            // Twenty rows, C10 to C29, at fifteen a page: (20 + 15 - 1) / 15 = 2 pages. Page 1
            // lists 15 rows and page 2 lists 5, the last of which is C29. Wxf_PAGE is the list's
            // name plus "_PAGE".
            for (int i = 10; i < 30; i++) Rows("C" + i);
            Assert.Equal(15, Picks(Run(Live)));
            string second = Run(Live + "Wxf_PAGE=2");
            Assert.Equal(5, Picks(second));
            Assert.Contains("<td>vC29</td>", second);
        }

        [Fact]
        public void ListKeepsToTheFormRoleAndEveryone()
        {
            Rows("A", "B");
            // C belongs to role S, and D belongs to LOGON_ID OTHER.
            Sql("INSERT INTO ZNVARTBM (ROLE_CODE, VART_CODE) VALUES ('S', 'C')");
            Sql("INSERT INTO ZNVARTBM (ROLE_CODE, VART_CODE, LOGON_ID) VALUES ('R', 'D', 'OTHER')");
            // With no role posted, A, B and C are listed and D is excluded. With role R, only A
            // and B remain.
            Assert.Equal(3, Picks(Run(Live)));
            Assert.Equal(2, Picks(Run(Live + "Txt_ZNVARTBM_ROLE_CODE=R")));
        }

        [Fact]
        public void ControlsFollowTheViewStatus()
        {
            string view = Run(Live + "ZZVIEW_STATUS_CODE=VIEW&" + Form("A", "1"));
            // In VIEW status the value is plain text plus a hidden input. The directory field is
            // posted only as an empty hidden input, and its caption never appears.
            Assert.Contains("1<input type=\"hidden\" name=\"Txt_ZNVARTBM_VART_VALUE\" value=\"1\"/>", view);
            Assert.Contains("<input type=\"hidden\" name=\"Txt_DATA_VFS_UXDIR_CODE\" value=\"\"/>", view);
            Assert.DoesNotContain("Directory", view);
        }
    }
}
