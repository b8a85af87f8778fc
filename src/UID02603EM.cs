/*
 * Provides the business logic for maintaining rows of table ZNVARTBM, which are keyed by ROLE_CODE
 * and VART_CODE. Initialize must run after the inherited Trans, ZZLiveBlock and ZZLOGON_ID are set
 * and before any other call, because it copies them into the helper objects. Search builds a grid
 * (Wxf) from the named query QID02603E. Retrieves moves through single records and copies the
 * first match into the entity. AddNew, Update and Delete each check a screen permission, validate,
 * and then write through Trans. Failures are appended to the entity's Exceptions rather than
 * thrown, and the fields objRetrieveEntity and objCondition are replaced by each Retrieves, Update
 * and Delete call.
 */
using System;
using System.Collections.Generic;
using Ixlelin.Framework;
using Ixlelin.Framework.Business;
using Ixlelin.Framework.Util;
using Ixlelin.Entity;
using Dot.StreamObject;

namespace Ixlelin.UserPanel
{
    /// <summary>
    /// Trans, ZZLiveBlock and ZZLOGON_ID are not declared here and are used as members inherited
    /// from BLogic; every public method reads them.
    /// </summary>
    public class UID02603EM : BLogic
    {
        /// <summary>
        /// Used as the tag on the ZZTrace.Debug lines in Retrieves.
        /// </summary>
        private const string ZFILE_NAME = "UID02603EM";
        private const string IXLELIN_EDITION = "MIN";
        /// <summary>
        /// Replaced on every Retrieves, Update and Delete call; objCondition is created from it, so
        /// conditions added to objCondition filter this retrieve.
        /// </summary>
        private CriteriaRetrieve objRetrieveEntity;
        private List<EntityObject> objEntityContainer;
        private Condition objCondition;
        
        /// <summary>
        /// Receives its screen code in the constructor and its session values in Initialize;
        /// Default fills fields through it.
        /// </summary>
        private ZZDefault objDefault = new ZZDefault();
        /// <summary>
        /// Bound to table ZNVARTBM in Initialize; it adds access, update or delete restrictions to
        /// objCondition and supplies the security codes stamped on new rows.
        /// </summary>
        private ZZDataPermission _DataPermission = new ZZDataPermission();
        private ZZDocsPermission _DocsPermission = new ZZDocsPermission();
        private ZZSetting _Setting = new ZZSetting();
        private XConvert _Convert = new XConvert();
        
        public UID02603EM() : base()
        {
            // Set at construction so it is present before Initialize passes the session values in.
            objDefault.UID_CODE = "UID02603E";
        }
        
        /// <summary>
        /// Copies the session references into each helper, so helpers see only what the base
        /// properties hold at the time of this call; if those change later, this must run again.
        /// </summary>
        public void Initialize()
        {
            objDefault.ZZLiveBlock = this.ZZLiveBlock;
            objDefault.Trans = this.Trans;
            objDefault.ZZLOGON_ID = this.ZZLOGON_ID;
            _Convert.ZZLiveBlock = this.ZZLiveBlock;
            _Convert.Trans = this.Trans;
            _DataPermission.ZZLiveBlock = this.ZZLiveBlock;
            _DataPermission.Trans = this.Trans;
            _DataPermission.TABLE_NAME = "ZNVARTBM";
            _DataPermission.ZZLOGON_ID = this.ZZLOGON_ID;
            // Computes the data access for ZNVARTBM once here; AddNew calls it again before
            // reading ACCESS_AUTH.
            _DataPermission.DataAccessRight();
            _DocsPermission.ZZLiveBlock = this.ZZLiveBlock;
            _DocsPermission.Trans = this.Trans;
            // _Setting gets only the logon and transaction, which is what Retrieves needs to read
            // ZZOrderByAsc.
            _Setting.ZZLOGON_ID = this.ZZLOGON_ID;
            _Setting.Trans = this.Trans;
        }
        
        /// <summary>
        /// The two codes must be non-null, because Trim runs before the emptiness test. Each of the
        /// three checks runs independently, so one entity can collect up to three DataMiss entries.
        /// ACTIVE_BIT is tested but not trimmed.
        /// </summary>
        public UID02603EE Verify(UID02603EE _Entity)
        {
            _Entity.ROLE_CODE = _Entity.ROLE_CODE.Trim();
            _Entity.VART_CODE = _Entity.VART_CODE.Trim();
            if (Dot.StreamObject.Util.IsNullOrEmpty(_Entity.ROLE_CODE)) { _Entity.Exceptions.Add(new LogisticException("ROLE_CODE", "DataMiss","")); }
            if (Dot.StreamObject.Util.IsNullOrEmpty(_Entity.VART_CODE)) { _Entity.Exceptions.Add(new LogisticException("VART_CODE", "DataMiss","")); }
            if (Dot.StreamObject.Util.IsNullOrEmpty(_Entity.ACTIVE_BIT)) { _Entity.Exceptions.Add(new LogisticException("ACTIVE_BIT", "DataMiss","")); }
            return _Entity;
        }
        
        /// <summary>
        /// Verify changes and returns the same instances, so the new list holds the caller's
        /// objects, already trimmed and carrying any exceptions.
        /// </summary>
        public List<UID02603EE> Verify(List<UID02603EE> _Entitys)
        {
            List<UID02603EE> objEntitys = new List<UID02603EE>();
            foreach (UID02603EE _Entity in _Entitys) {
                objEntitys.Add(this.Verify(_Entity));
            }
            return objEntitys;
        }
        
        /// <summary>
        /// Each field is passed through objDefault.getDefault with its current value; ROLE_CODE is
        /// not defaulted.
        /// </summary>
        public UID02603EE Default(UID02603EE _Entity)
        {
            _Entity.VART_CODE = objDefault.getDefault("VART_CODE", _Entity.VART_CODE);
            _Entity.VART_VALUE = objDefault.getDefault("VART_VALUE", _Entity.VART_VALUE);
            _Entity.VART_NAME01 = objDefault.getDefault("VART_NAME01", _Entity.VART_NAME01);
            _Entity.ACTIVE_BIT = objDefault.getDefault("ACTIVE_BIT", _Entity.ACTIVE_BIT);
            return _Entity;
        }
        
        public List<UID02603EE> Default(List<UID02603EE> _Entitys)
        {
            List<UID02603EE> objEntitys = new List<UID02603EE>();
            foreach (UID02603EE _Entity in _Entitys) {
                objEntitys.Add(this.Default(_Entity));
            }
            return objEntitys;
        }
        
        /// <summary>
        /// Fills _Entity.Wxf with one grid row per query row. Without ACCESS right, it returns at
        /// once with NotAccessRight and no Wxf set.
        /// </summary>
        public UID02603EE Search(XEventArgs objEventArgs, UID02603EE _Entity)
        {
            if (!this._DocsPermission.AccessRight("UID02603E", ZZLOGON_ID, "ACCESS")) {
                _Entity.Exceptions.Add(new LogisticException("UID02603E", "NotAccessRight",""));
                return _Entity;
            }
            ZZSQLStatement zCommand = new ZZSQLStatement();
            zCommand.Trans = this.Trans;
            zCommand.UID_CODE = "UID02603E";
            zCommand.ZZLiveBlock = this.ZZLiveBlock;
            // The statement is limited to one row more than Top, while QueryRows below is given
            // Top itself; for example, Top 50 gives Restrict 51.
            zCommand.Restrict = objEventArgs.Top + 1;
            zCommand.Process("QID02603E");
            ZZQLite oZZQLite = zCommand.oZZQLite;
            // Three type and value pairs from the event data, T1/V1 through T3/V3, become filter
            // clauses before Make builds the SQL text.
            oZZQLite.AddXWhereClause("", objEventArgs.Data["T1"], objEventArgs.Data["V1"]);
            oZZQLite.AddXWhereClause("", objEventArgs.Data["T2"], objEventArgs.Data["V2"]);
            oZZQLite.AddXWhereClause("", objEventArgs.Data["T3"], objEventArgs.Data["V3"]);
            oZZQLite.Make();
            
            QueryRows objQueryRows = new QueryRows(this.Trans);
            objQueryRows.CommandText = oZZQLite.SQLStatement;
            objQueryRows.Top = objEventArgs.Top;
            objQueryRows.Open();
            //--------------------------------------------------------------------------------
            // 建立 WXF
            //--------------------------------------------------------------------------------
            Wxf objWxf = new Wxf();
            // Columns are declared in AttributeMappings order, and the row loop reads objQueryRows
            // by the same running index, so query column positions must match this order.
            objWxf.XDeclareStart();
            foreach (AttributeMapping oAttributeMapping in oZZQLite.AttributeMappings)
            {
                objWxf.XDeclare(oAttributeMapping);
            }
            objWxf.XDeclareFinal();
            //--------------------------------------------------------------------------------
            string zPK_DATA = "";
            ZZCOLUMN xZZCOLUMN = new ZZCOLUMN();
            xZZCOLUMN.Trans = this.Trans;
            // One ZZCOLUMN is reused for every column of every row; getDefault reloads it per
            // mapping.
            for (; !objQueryRows.EOF; objQueryRows.MoveNext())
            {
                // Cleared for each row so that key data never carries over between rows.
                zPK_DATA = "";
                objWxf.AddNew();
                int xdx = 0;
                object zVALUE;
                foreach (AttributeMapping oAttributeMapping in oZZQLite.AttributeMappings)
                {
                    zVALUE = objQueryRows[xdx];
                    //-------------------------------------------------------------------------
                    objWxf[oAttributeMapping.Name] = zVALUE;
                    //-------------------------------------------------------------------------
                    #region "PK_DATA"
                    xZZCOLUMN.getDefault(oAttributeMapping.TableName, oAttributeMapping.ColumnName);
                    // Only columns flagged as primary keys contribute to PK_DATA. With key columns
                    // ROLE_CODE=ADM and VART_CODE=X1, PK_DATA becomes Base64("ROLE_CODE=ADM") +
                    // "|" + Base64("VART_CODE=X1").
                    if (xZZCOLUMN.PK_COLUMN_BIT)
                    {
                        if (zPK_DATA != "") { zPK_DATA += "|"; }
                        // A null value concatenates as an empty string, giving "COLUMN=" before
                        // encoding.
                        zPK_DATA += ZZGeneral.Base64Encoder(oAttributeMapping.ColumnName + "=" + zVALUE);
                    }
                    #endregion
                    xdx++;
                }
                objWxf.PK_DATA = zPK_DATA;
                objWxf.Update();
            }
            // The reader is closed only after every row has been copied into the grid.
            objQueryRows.Close();
            _Entity.Wxf = objWxf;
            return _Entity;
        }
        
        /// <summary>
        /// Chooses a filter and sort from UDEF_CODE, adds the logon and data permission
        /// restrictions, and then copies only the first returned row into _Entity.
        /// </summary>
        public UID02603EE Retrieves(XEventArgs objEventArgs, UID02603EE _Entity)
        {
            if (!this._DocsPermission.AccessRight("UID02603E", ZZLOGON_ID, "ACCESS")) {
                _Entity.Exceptions.Add(new LogisticException("UID02603E", "NotAccessRight",""));
                return _Entity;
            }
            List<UID02603EE> objEntitys = new List<UID02603EE>();
            objRetrieveEntity = new CriteriaRetrieve(typeof(ZNVARTBMEntity));
            objRetrieveEntity.Top = objEventArgs.Top;
            objCondition = objRetrieveEntity.NewCondition();
            // The configured sort direction defaults to ascending (YES); LAST and PREV invert it
            // so that the wanted row comes first.
            bool zAscending = _Setting.getBoolean("ZZOrderByAsc", "YES");
            switch (objEventArgs.UDEF_CODE)
            {
                // FIRST takes the top row in the configured order, and LAST takes the top row in
                // the reverse order.
                case "FIRST": objRetrieveEntity.OrderBy("VART_CODE", zAscending); break;
                case "LAST": objRetrieveEntity.OrderBy("VART_CODE", !zAscending); break;
                // The anchor is P_DATA when it is non-empty, otherwise VART_CODE. Ascending with
                // anchor "B" gives VART_CODE > "B" sorted ascending, so the first row is the next
                // code, such as "C".
                case "NEXT":
                    if (_Entity.P_DATA == "")
                    {
                        if (zAscending) objCondition.GreaterThan("VART_CODE", _Entity.VART_CODE);
                        else objCondition.LessThan("VART_CODE", _Entity.VART_CODE);
                    }
                    else
                    {
                        if (zAscending) objCondition.GreaterThan("VART_CODE", _Entity.P_DATA);
                        else objCondition.LessThan("VART_CODE", _Entity.P_DATA);
                    }
                    objRetrieveEntity.OrderBy("VART_CODE", zAscending);
                    break;
                // The comparison is the mirror of NEXT and the order is reversed, so the first row
                // is the nearest code before the current one.
                case "PREV":
                    if (zAscending) objCondition.LessThan("VART_CODE", _Entity.VART_CODE);
                    else objCondition.GreaterThan("VART_CODE", _Entity.VART_CODE);
                    objRetrieveEntity.OrderBy("VART_CODE", !zAscending);
                    break;
                // Reloads in the configured order with no key filter; the empty-result branch
                // below still marks CANCEL as Verified.
                case "CANCEL": objRetrieveEntity.OrderBy("VART_CODE", zAscending); break;
                // LOOKUP_COLUMN_NAME may list several columns separated by ';', each matched
                // against the same LOOKUP_DATA.
                case "LOOKUP":
                    ZZTrace.Debug(ZFILE_NAME, "...LOOKUP_COLUMN_NAME...[" + objEventArgs.Data["LOOKUP_COLUMN_NAME"]);
                    ZZTrace.Debug(ZFILE_NAME, "...LOOKUP_DATA...[" + objEventArgs.Data["LOOKUP_DATA"]);
                    string zLOOKUP_COLUMN_NAME = objEventArgs.Data["LOOKUP_COLUMN_NAME"];
                    string zLOOKUP_DATA = objEventArgs.Data["LOOKUP_DATA"];
                    // The appended ';' makes Split return a final empty element. For example,
                    // "A;B" becomes ["A","B",""], and the loop passes that empty name to
                    // Expression too.
                    zLOOKUP_COLUMN_NAME += ";";
                    string[] xCOLUMN_NAMES = zLOOKUP_COLUMN_NAME.Split(';');
                    for (int xdx = 0; xdx < xCOLUMN_NAMES.Length; xdx++)
                    {
                        string xCOLUMN_NAME = xCOLUMN_NAMES[xdx];
                        // When the event data has more than one entry, each column gets its own
                        // nested condition; otherwise the expression goes straight onto
                        // objCondition.
                        if (objEventArgs.Data.Count > 1)
                        {
                            Condition objCondition1 = objCondition.NewCondition();
                            objCondition1.Expression(xCOLUMN_NAME, zLOOKUP_DATA);
                        }
                        else objCondition.Expression(xCOLUMN_NAME, zLOOKUP_DATA);
                    }
                    objRetrieveEntity.OrderBy("VART_CODE", zAscending);
                    break;
                // Matches VART_CODE exactly when one is given; otherwise only the permission
                // filters below apply.
                case "ACTIVETAB":
                    if (_Entity.VART_CODE != "") objCondition.Equals("VART_CODE", _Entity.VART_CODE);
                    objRetrieveEntity.OrderBy("VART_CODE", zAscending);
                    break;
                // Any other code filters by equality on each non-empty key field.
                default:
                    if (_Entity.ROLE_CODE != "") objCondition.Equals("ROLE_CODE", _Entity.ROLE_CODE);
                    if (_Entity.VART_CODE != "") objCondition.Equals("VART_CODE", _Entity.VART_CODE);
                    objRetrieveEntity.OrderBy("VART_CODE", zAscending);
                    break;
            }
            
            // accessright
            if (!string.IsNullOrEmpty("Everyone")) objCondition.Equals("LOGON_ID", "Everyone");
            // The data permission adds its access restrictions to the same condition, after the
            // LOGON_ID filter on the line above.
            _DataPermission.AccessCondition(this.objCondition);
            
            // This applies in every mode, so in the default branch the ROLE_CODE equality is added
            // a second time.
            if (!Dot.StreamObject.Util.IsNullOrEmpty(_Entity.ROLE_CODE)) objCondition.Equals("ROLE_CODE", _Entity.ROLE_CODE);
            
            // The retrieve is limited to objEventArgs.Top rows, but only index 0 is used below.
            List<ZNVARTBMEntity> objZNVARTBMEntitys = this.Trans.RetrieveEntitys<ZNVARTBMEntity>(this.objRetrieveEntity);
            ZZTrace.Debug(ZFILE_NAME, "...123456..." + "[" + objZNVARTBMEntitys.Count);
            // An empty result is reported per mode and returns early: NEXT gives DataEOF, PREV
            // gives DataBOF, and FIRST or LAST gives DataBlank.
            if (objZNVARTBMEntitys.Count == 0 && objEventArgs.UDEF_CODE == "NEXT")
            {
                _Entity.Exceptions.Add(new LogisticException("VART_CODE", "DataEOF", "DataEOF"));
                return _Entity;
            }
            if (objZNVARTBMEntitys.Count == 0 && objEventArgs.UDEF_CODE == "PREV")
            {
                _Entity.Exceptions.Add(new LogisticException("VART_CODE", "DataBOF", "DataBOF"));
                return _Entity;
            }
            if (objZNVARTBMEntitys.Count == 0 && (objEventArgs.UDEF_CODE == "FIRST" || objEventArgs.UDEF_CODE == "LAST"))
            {
                _Entity.Exceptions.Add(new LogisticException("VART_CODE", "DataBlank", "DataBlank"));
                return _Entity;
            }
            // An empty LOOKUP or ACTIVETAB result leaves the entity unchanged with no exception;
            // an empty result for any other unlisted mode only marks CANCEL as Verified.
            if (objZNVARTBMEntitys.Count == 0 && objEventArgs.UDEF_CODE == "LOOKUP")
            {
            }
            else if (objZNVARTBMEntitys.Count == 0 && objEventArgs.UDEF_CODE == "ACTIVETAB")
            {
            }
            else if (objZNVARTBMEntitys.Count == 0)
            {
                if (objEventArgs.UDEF_CODE == "CANCEL") _Entity.DATA_STATUS_CODE = "Verified";
            }
            else
            {
                // Only the first row is used, which is why each branch above sorts so that the
                // wanted record comes first.
                ZNVARTBMEntity objZNVARTBMEntity = objZNVARTBMEntitys[0];
                // This sets a flag on ZZTrace itself rather than on this instance, so it stays set
                // for later calls.
                ZZTrace.IXLELIN_DEBUG_LOG = true;
                _Entity.ROLE_CODE = objZNVARTBMEntity.ROLE_CODE;
                _Entity.VART_CODE = objZNVARTBMEntity.VART_CODE;
                _Entity.VART_VALUE = objZNVARTBMEntity.VART_VALUE;
                _Entity.VART_NAME01 = objZNVARTBMEntity.VART_NAME01;
                _Entity.ACTIVE_BIT = objZNVARTBMEntity.ACTIVE_BIT;
                // Audit dates are formatted to strings by _Convert; user and security codes are
                // copied unchanged.
                _Entity.UZADD_DATE = this._Convert.ToDateTimeString(objZNVARTBMEntity.ZADD_DATE);
                _Entity.UZADD_USER = objZNVARTBMEntity.ZADD_USER;
                _Entity.UZCHG_DATE = this._Convert.ToDateTimeString(objZNVARTBMEntity.ZCHG_DATE);
                _Entity.UZCHG_USER = objZNVARTBMEntity.ZCHG_USER;
                _Entity.USECURITY_CODE1 = objZNVARTBMEntity.ZSECURITY_CODE1;
                _Entity.USECURITY_CODE2 = objZNVARTBMEntity.ZSECURITY_CODE2;
                _Entity.USECURITY_CODE3 = objZNVARTBMEntity.ZSECURITY_CODE3;
                _Entity.USECURITY_CODE4 = objZNVARTBMEntity.ZSECURITY_CODE4;
                _Entity.USECURITY_CODE5 = objZNVARTBMEntity.ZSECURITY_CODE5;
                _Entity.USECURITY_CODE6 = objZNVARTBMEntity.ZSECURITY_CODE6;
                _Entity.DATA_STATUS_CODE = "Verified";
            }
            return _Entity;
        }
        
        /// <summary>
        /// Requires ADDNEW right and a clean Verify before it inserts. The key pair must not exist
        /// yet, or DataExist is reported with the VART_CODE.
        /// </summary>
        public UID02603EE AddNew(UID02603EE _Entity)
        {
            if (!this._DocsPermission.AccessRight("UID02603E", ZZLOGON_ID, "ADDNEW")) {
                _Entity.Exceptions.Add(new LogisticException("UID02603E", "NotAddnewRight",""));
                return _Entity;
            }
            _Entity.ATVT_CODE = "ADDNEW";
            _Entity = this.Verify(_Entity);
            if (_Entity.Exceptions.Count > 0) return _Entity;
            ZNVARTBMEntity objZNVARTBMEntity = new ZNVARTBMEntity();
            ZZHDKeyLib oHDKeyLib = new ZZHDKeyLib();
            oHDKeyLib.Trans = this.Trans;
            objZNVARTBMEntity.ROLE_CODE = _Entity.ROLE_CODE;
            objZNVARTBMEntity.VART_CODE = _Entity.VART_CODE;
            // Loads by the two key fields already set on the new object; Verified then shows
            // whether a row with that key exists.
            this.Trans.RetrieveEntity(objZNVARTBMEntity);
            if (objZNVARTBMEntity.Verified)
            {
                _Entity.Exceptions.Add(new LogisticException("VART_CODE", "DataExist", _Entity.VART_CODE));
                return _Entity;
            }
            // The add stamp is the local server time and the current logon.
            objZNVARTBMEntity.ZADD_DATE = DateTime.Now;
            objZNVARTBMEntity.ZADD_USER = this.ZZLOGON_ID;
            //--------------------------------------
            // data permission
            //--------------------------------------
            _DataPermission.TABLE_NAME = "ZNVARTBM";
            _DataPermission.DataAccessRight();
            objZNVARTBMEntity.ZSECURITY_CODE1 = _DataPermission.ACCESS_AUTH.getValue("SECURITY_CODE1");
            objZNVARTBMEntity.ZSECURITY_CODE2 = _DataPermission.ACCESS_AUTH.getValue("SECURITY_CODE2");
            objZNVARTBMEntity.ZSECURITY_CODE3 = _DataPermission.ACCESS_AUTH.getValue("SECURITY_CODE3");
            objZNVARTBMEntity.ZSECURITY_CODE4 = _DataPermission.ACCESS_AUTH.getValue("SECURITY_CODE4");
            objZNVARTBMEntity.ZSECURITY_CODE5 = _DataPermission.ACCESS_AUTH.getValue("SECURITY_CODE5");
            objZNVARTBMEntity.ZSECURITY_CODE6 = _DataPermission.ACCESS_AUTH.getValue("SECURITY_CODE6");
            objZNVARTBMEntity.ZSECURITY_RIGHT = _DataPermission.ACCESS_AUTH.getInteger("SECURITY_RIGHT");
            _Entity.UZADD_DATE = this._Convert.ToDateTimeString(objZNVARTBMEntity.ZADD_DATE);
            _Entity.UZADD_USER = objZNVARTBMEntity.ZADD_USER;
            // No change date or user is set on a new row, so these echo whatever the new entity
            // holds by default.
            _Entity.UZCHG_DATE = this._Convert.ToDateTimeString(objZNVARTBMEntity.ZCHG_DATE);
            _Entity.UZCHG_USER = objZNVARTBMEntity.ZCHG_USER;
            _Entity.USECURITY_CODE1 = objZNVARTBMEntity.ZSECURITY_CODE1;
            _Entity.USECURITY_CODE2 = objZNVARTBMEntity.ZSECURITY_CODE2;
            _Entity.USECURITY_CODE3 = objZNVARTBMEntity.ZSECURITY_CODE3;
            _Entity.USECURITY_CODE4 = objZNVARTBMEntity.ZSECURITY_CODE4;
            _Entity.USECURITY_CODE5 = objZNVARTBMEntity.ZSECURITY_CODE5;
            _Entity.USECURITY_CODE6 = objZNVARTBMEntity.ZSECURITY_CODE6;
            objZNVARTBMEntity.ROLE_CODE = _Entity.ROLE_CODE;
            objZNVARTBMEntity.VART_CODE = _Entity.VART_CODE;
            objZNVARTBMEntity.VART_VALUE = _Entity.VART_VALUE;
            objZNVARTBMEntity.VART_NAME01 = _Entity.VART_NAME01;
            objZNVARTBMEntity.ACTIVE_BIT = _Entity.ACTIVE_BIT;
            // The entity is saved only after the keys, values and security codes are all assigned.
            this.Trans.SaveChanges(objZNVARTBMEntity);
            _Entity.DATA_STATUS_CODE = "Verified";
            return _Entity;
        }
        
        /// <summary>
        /// Finds the row by both keys under the update permission, overwrites its values and change
        /// stamp, and returns the stored audit fields.
        /// </summary>
        public UID02603EE Update(UID02603EE _Entity)
        {
            if (!this._DocsPermission.AccessRight("UID02603E", ZZLOGON_ID, "UPDATE")) {
                _Entity.Exceptions.Add(new LogisticException("UID02603E", "NotUpdateRight",""));
                return _Entity;
            }
            _Entity.ATVT_CODE = "UPDATE";
            // These checks run before Verify trims the codes. A code of only spaces passes here
            // and is flagged by Verify, while an empty code is flagged by both.
            if (_Entity.ROLE_CODE == "") { _Entity.Exceptions.Add(new LogisticException("ROLE_CODE", "DataMiss", "")); }
            if (_Entity.VART_CODE == "") { _Entity.Exceptions.Add(new LogisticException("VART_CODE", "DataMiss", "")); }
            _Entity = this.Verify(_Entity);
            if (_Entity.Exceptions.Count > 0) return _Entity;
            // The fields are rebuilt here so that conditions from an earlier Retrieves do not
            // carry into this lookup.
            this.objRetrieveEntity = new CriteriaRetrieve(typeof(ZNVARTBMEntity));
            this.objCondition = this.objRetrieveEntity.NewCondition();
            this.objCondition.Equals("ROLE_CODE", _Entity.ROLE_CODE);
            this.objCondition.Equals("VART_CODE", _Entity.VART_CODE);
            // accessright
            if (!string.IsNullOrEmpty("Everyone")) objCondition.Equals("LOGON_ID", "Everyone");
            // The update permission can narrow the match; a row it excludes is reported as
            // DataNotFd, the same as a missing one.
            _DataPermission.UpdateCondition(this.objCondition);
            // Both a null result and an unverified entity lead to DataNotFd, and nothing is saved
            // in either case.
            EntityObject objEntity = this.Trans.RetrieveEntity(objRetrieveEntity);
            if (objEntity != null)
            {
                ZNVARTBMEntity objZNVARTBMEntity = (ZNVARTBMEntity)objEntity;
                if (objZNVARTBMEntity.Verified)
                {
                    objZNVARTBMEntity.ZCHG_DATE = DateTime.Now;
                    objZNVARTBMEntity.ZCHG_USER = this.ZZLOGON_ID;
                    // The key fields are rewritten with the same values they were matched on.
                    objZNVARTBMEntity.ROLE_CODE = _Entity.ROLE_CODE;
                    objZNVARTBMEntity.VART_CODE = _Entity.VART_CODE;
                    objZNVARTBMEntity.VART_VALUE = _Entity.VART_VALUE;
                    objZNVARTBMEntity.VART_NAME01 = _Entity.VART_NAME01;
                    objZNVARTBMEntity.ACTIVE_BIT = _Entity.ACTIVE_BIT;
                    this.Trans.SaveChanges(objZNVARTBMEntity);
                    // Copied after the save, so the caller sees the new change stamp together with
                    // the original add stamp.
                    _Entity.UZADD_DATE = this._Convert.ToDateTimeString(objZNVARTBMEntity.ZADD_DATE);
                    _Entity.UZADD_USER = objZNVARTBMEntity.ZADD_USER;
                    _Entity.UZCHG_DATE = this._Convert.ToDateTimeString(objZNVARTBMEntity.ZCHG_DATE);
                    _Entity.UZCHG_USER = objZNVARTBMEntity.ZCHG_USER;
                    _Entity.USECURITY_CODE1 = objZNVARTBMEntity.ZSECURITY_CODE1;
                    _Entity.USECURITY_CODE2 = objZNVARTBMEntity.ZSECURITY_CODE2;
                    _Entity.USECURITY_CODE3 = objZNVARTBMEntity.ZSECURITY_CODE3;
                    _Entity.USECURITY_CODE4 = objZNVARTBMEntity.ZSECURITY_CODE4;
                    _Entity.USECURITY_CODE5 = objZNVARTBMEntity.ZSECURITY_CODE5;
                    _Entity.USECURITY_CODE6 = objZNVARTBMEntity.ZSECURITY_CODE6;
                    _Entity.DATA_STATUS_CODE = "Verified";
                }
                else _Entity.Exceptions.Add(new LogisticException("VART_CODE", "DataNotFd", ""));
            }
            else _Entity.Exceptions.Add(new LogisticException("VART_CODE", "DataNotFd", ""));
            return _Entity;
        }
        
        /// <summary>
        /// Deletes the row matching both keys under the delete permission. Codes are not trimmed,
        /// and the first empty code ends the call with a single DataMiss.
        /// </summary>
        public UID02603EE Delete(UID02603EE _Entity)
        {
            if (!this._DocsPermission.AccessRight("UID02603E", ZZLOGON_ID, "DELETE")) {
                _Entity.Exceptions.Add(new LogisticException("UID02603E", "NotDeleteRight",""));
                return _Entity;
            }
            _Entity.ATVT_CODE = "DELETE";
            if (_Entity.ROLE_CODE == "") { _Entity.Exceptions.Add(new LogisticException("ROLE_CODE", "DataMiss","")); return _Entity; }
            if (_Entity.VART_CODE == "") { _Entity.Exceptions.Add(new LogisticException("VART_CODE", "DataMiss","")); return _Entity; }
            this.objRetrieveEntity = new CriteriaRetrieve(typeof(ZNVARTBMEntity));
            this.objCondition = this.objRetrieveEntity.NewCondition();
            this.objCondition.Equals("ROLE_CODE", _Entity.ROLE_CODE);
            this.objCondition.Equals("VART_CODE", _Entity.VART_CODE);
            // accessright
            if (!string.IsNullOrEmpty("Everyone")) objCondition.Equals("LOGON_ID", "Everyone");
            // The delete permission can narrow the match; an excluded row produces DataNotFd and
            // is not deleted.
            _DataPermission.DeleteCondition(this.objCondition);
            EntityObject objEntity = this.Trans.RetrieveEntity(objRetrieveEntity);
            if (objEntity != null)
            {
                // The row is deleted only when the retrieved entity is marked Verified; otherwise
                // DataNotFd is recorded.
                if (objEntity.Verified) this.Trans.DeleteEntity(objEntity);
                else
                {
                    _Entity.Exceptions.Add(new LogisticException("VART_CODE", "DataNotFd", ""));
                    return _Entity;
                }
            }
            else
            {
                _Entity.Exceptions.Add(new LogisticException("VART_CODE", "DataNotFd", ""));
            }
            return _Entity;
        }
        
        /// <summary>
        /// Returns the entity unchanged, whatever the event.
        /// </summary>
        public UID02603EE UserDefine(XEventArgs cMethod, UID02603EE _Entity)
        {
            return _Entity;
        }
    }
}
