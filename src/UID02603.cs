/*
 * Handles one web screen's events for rows of table ZNVARTBM, which are keyed by ROLE_CODE and
 * VART_CODE. UID02603EUI reads values from a view object (UID02603EV), passes an entity
 * (UID02603EE) to a business object (UID02603EM), and copies the result back into the view. OnInit
 * loads the view and the database name, Process opens a writable StreamContext, hands it to the
 * business object and then runs base.Process, and Render writes the view out. Add, update, delete
 * and default commit only when the returned entity has no exceptions, and every handler copies the
 * returned exceptions to the view. The entity's PK_DATA string uses the same '|' and '=' layout
 * that the PICKUP retrieve splits back into key fields.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using Ixlelin.Framework;
using Ixlelin.Framework.Business;
using Dot.StreamObject;
using Ixlelin.Framework.Util;
using Ixlelin.Framework.UI;
using System.Security.Cryptography;
namespace Ixlelin.UserPanel

{
    /// <summary>
    /// Action class for the UID02603E panel. Its fields hold per-request state that all the
    /// handlers share, so OnInit, Process and Render work on the same view and business object
    /// instances.
    /// </summary>
    public class UID02603EUI : BaseAction
    {
        /// <summary>
        /// Tag passed as the source name on every ZZTrace call in this class.
        /// </summary>
        private const string ZFILE_NAME = "UID02603EC";
        private const string IXLELIN_EDITION="MIN";
        /* Event argument, information passes when event click*/
        private XEventArgs _XEventArgs = new XEventArgs();

        /// <summary>
        /// Business object that runs retrieve, default, update, add, delete and user-defined
        /// actions. Process gives it the transaction and live block and calls Initialize before
        /// base.Process, so the handlers always see a prepared object.
        /// </summary>
        private UID02603EM _UID02603EM = new UID02603EM();

        private WebLookup objWebLookup = new WebLookup();
        private WebOption objWebOption = new WebOption();
        private WebCellsPanel oWebWxfPanel = new WebCellsPanel();

        private ZZCaptions _Captions = new ZZCaptions();

        /// <summary>
        /// View object, both the source of input values (entity, lookup text, event options, panel
        /// store) and the target for results, status and exceptions.
        /// </summary>
        private UID02603EV _UID02603EV = new UID02603EV();


        #region Constructor
        public UID02603EUI()
        {
        }
        #endregion

        #region UI Action

        /// <summary>
        /// Builds retrieve arguments from the defined code, calls Retrieves with the view's entity,
        /// and replaces the view entity only when the result's DATA_STATUS_CODE is "Verified". Any
        /// other code, such as "NEXT" from OnDelete, skips the three branches and retrieves with
        /// the current entity.
        /// </summary>
        public override void OnRetrieve(string cDefined_Code)
        {
            _XEventArgs.UDEF_CODE = cDefined_Code;
            // objEntity is the view's own entity object, so key fields set below are written onto
            // it before Retrieves runs.
            UID02603EE objEntity = _UID02603EV.Entity;
            string cMulSeparator;
            Ixlelin.Framework.Util.Spliter objSpliter ;
            
            if (cDefined_Code == "LOOKUP")
            {
                 
                // An empty option searches VART_CODE, ZZLOOKUP_ANY_COLUMN searches the four listed
                // columns, and any other value is used as the column name itself. In each case the
                // lookup text and option are saved in the panel store so that ACTIVETAB can
                // restore them.
                if (_UID02603EV.ZZWebOption != "")
                {
                  
                    if (_UID02603EV.ZZWebOption != "ZZLOOKUP_ANY_COLUMN")
                    {
                        _XEventArgs.Data["LOOKUP_DATA"] = _UID02603EV.ZZLookup;
                        _XEventArgs.Data["LOOKUP_COLUMN_NAME"] = _UID02603EV.ZZWebOption;

                        _UID02603EV.ZZPanels["UID02603E", "lookup"] = _UID02603EV.ZZLookup;
                
                        _UID02603EV.ZZPanels["UID02603E", "column"] = _UID02603EV.ZZWebOption;
                    }
                    else
                    { 

                        
                        cMulSeparator = "";
                        
                        // Each column is prefixed with ';', which gives
                        // ";ZNVARTBM.ROLE_CODE;ZNVARTBM.VART_CODE;ZNVARTBM.VART_VALUE;ZNVARTBM.VART_NAME01"
                        // with a leading separator.
                        cMulSeparator = cMulSeparator + ";" + "ZNVARTBM.ROLE_CODE";
                        cMulSeparator = cMulSeparator + ";" + "ZNVARTBM.VART_CODE";
                        cMulSeparator = cMulSeparator + ";" + "ZNVARTBM.VART_VALUE";
                        cMulSeparator = cMulSeparator + ";" + "ZNVARTBM.VART_NAME01";

                        _XEventArgs.Data["LOOKUP_DATA"] = _UID02603EV.ZZLookup;
                        _XEventArgs.Data["LOOKUP_COLUMN_NAME"] = cMulSeparator;
                        _UID02603EV.ZZPanels["UID02603E", "lookup"] = _UID02603EV.ZZLookup;
                        // The marker is saved instead of the column list, so a restored option
                        // takes this branch again.
                        _UID02603EV.ZZPanels["UID02603E", "column"] = "ZZLOOKUP_ANY_COLUMN";
                    
                    }
                    
                }
                else
                {
                    _XEventArgs.Data["LOOKUP_DATA"] = _UID02603EV.ZZLookup;
                    _XEventArgs.Data["LOOKUP_COLUMN_NAME"] = "VART_CODE";
                    _UID02603EV.ZZPanels["UID02603E", "lookup"] = _UID02603EV.ZZLookup;
                    // Stores the empty option rather than "VART_CODE", so a later restore falls
                    // back into this same branch.
                    _UID02603EV.ZZPanels["UID02603E", "column"] = _UID02603EV.ZZWebOption;
                }

            }
            else if (cDefined_Code == "PICKUP")
            {
                
                // ZZEventOpts holds '|'-separated name=value pairs, each Base64-encoded in the way
                // PK_DATA produces them. The two key fields are then read by name.
                objSpliter = new Ixlelin.Framework.Util.Spliter(_UID02603EV.ZZEventOpts);

                objSpliter.Separator = '|';
                objSpliter.Separatorb = '=';
                objSpliter.DecodeBase64 = true;
                objSpliter.Split();

                objEntity.ROLE_CODE = objSpliter["ROLE_CODE"];
                objEntity.VART_CODE = objSpliter["VART_CODE"];
            }
            else if (cDefined_Code == "ACTIVETAB")
            {
                // Restores the lookup text, column option and stage saved for this panel, and the
                // view status for the cells panel.
                _UID02603EV.ZZLookup = _UID02603EV.ZZPanels["UID02603E", "lookup"];
                _UID02603EV.ZZWebOption = _UID02603EV.ZZPanels["UID02603E", "column"];
                _UID02603EV.ZZEventStage = _UID02603EV.ZZPanels["UID02603E", "stage"];
                oWebWxfPanel.VIEW_STATUS = _UID02603EV.ZZPanels.getVContexts("UID02603E", "view_status");
                objEntity.ROLE_CODE = _UID02603EV.ZZPanels["UID02603A", "XROLE_CODE"];

            }

            // Runs for every defined code, so ROLE_CODE always comes from the XROLE_CODE value
            // stored under UID02603A. This replaces any value set by PICKUP or ACTIVETAB.
            objEntity.ROLE_CODE = _UID02603EV.ZZPanels["UID02603A", "XROLE_CODE"];

            ZZTrace.Debug(ZFILE_NAME, "...123456...DATA_STATUS_CODE1 " );

            
            // Retrieves receives the shared event args, which include LOOKUP_DATA and
            // LOOKUP_COLUMN_NAME when a LOOKUP call has set them.
            UID02603EE objRetEntity = _UID02603EM.Retrieves(_XEventArgs, objEntity);


            ZZTrace.Debug(ZFILE_NAME, "...123456...DATA_STATUS_CODE2 " + objRetEntity.DATA_STATUS_CODE);
            foreach (LogisticException oException in objRetEntity.Exceptions)
            {
                ZZTrace.Debug(ZFILE_NAME, "...123456...Exceptions " + oException.Name + " - " + oException.Logistic + " - " + oException.Refx);
            }

            ZZTrace.Debug(ZFILE_NAME, "...123456...Count " + objRetEntity.Exceptions.Count);

            ZZTrace.Debug(ZFILE_NAME, objRetEntity.ROLE_CODE);
            ZZTrace.Debug(ZFILE_NAME, objRetEntity.VART_CODE);

            // Both branches take the same steps. Only a Verified result becomes the view entity,
            // with the event status and stage becoming the view's status and stage. Otherwise the
            // view keeps its prior entity.
            if (cDefined_Code == "LOOKUP")
            {

                if (objRetEntity.DATA_STATUS_CODE == "Verified")
                {

                    _UID02603EV.Entity = objRetEntity;

                    _UID02603EV.ZZVIEW_STATUS_CODE = _UID02603EV.ZZEventStatus;
                    _UID02603EV.ZZVIEW_STAGEU_CODE = _UID02603EV.ZZEventStage;
                }
            }
            else
            {
                if (objRetEntity.DATA_STATUS_CODE == "Verified")
                {

                    _UID02603EV.Entity = objRetEntity;

                    _UID02603EV.ZZVIEW_STATUS_CODE = _UID02603EV.ZZEventStatus;
                    _UID02603EV.ZZVIEW_STAGEU_CODE = _UID02603EV.ZZEventStage;
                }
            }
            // Exceptions are copied whether or not the result was accepted, so the view shows
            // retrieve errors.
            _UID02603EV.Exceptions = objRetEntity.Exceptions;


        }

        /// <summary>
        /// Asks the business object for default values for the current entity. With no exceptions
        /// it commits, takes the result as the view entity, and moves the view to the event's
        /// status and stage.
        /// </summary>
        public override void OnDefault()
        {
            /* Default new line*/
            UID02603EE objRetEntity = _UID02603EM.Default(_UID02603EV.Entity);

            if (objRetEntity.Exceptions.Count == 0)
            {
                Trans.Commit();
                _UID02603EV.Entity = objRetEntity;
                _UID02603EV.ZZVIEW_STATUS_CODE = _UID02603EV.ZZEventStatus;
                _UID02603EV.ZZVIEW_STAGEU_CODE = _UID02603EV.ZZEventStage;
            }
            _UID02603EV.Exceptions = objRetEntity.Exceptions;
        }

        /// <summary>
        /// Follows the same pattern as OnDefault for saving changes, and traces the status code and
        /// each exception before the check.
        /// </summary>
        public override void OnUpdate()
        {
            /* Update data to table*/
            UID02603EE objRetEntity = _UID02603EM.Update(_UID02603EV.Entity);
            
            ZZTrace.Debug(ZFILE_NAME, "...123456...DATA_STATUS_CODE2 " + objRetEntity.DATA_STATUS_CODE);
            foreach (LogisticException oException in objRetEntity.Exceptions)
            {
                ZZTrace.Debug(ZFILE_NAME, "...123456...Exceptions " + oException.Name + " - " + oException.Logistic + " - " + oException.Refx);
            }
            
            ZZTrace.Debug(ZFILE_NAME, "...123456...Count " + objRetEntity.Exceptions.Count);
            
            if (objRetEntity.Exceptions.Count == 0)
            {
                Trans.Commit();
                _UID02603EV.Entity = objRetEntity;
                _UID02603EV.ZZVIEW_STATUS_CODE = _UID02603EV.ZZEventStatus;
                _UID02603EV.ZZVIEW_STAGEU_CODE = _UID02603EV.ZZEventStage;
            }

            _UID02603EV.Exceptions = objRetEntity.Exceptions;
        }

        /// <summary>
        /// Inserts the view entity. The commit and view update happen only when the result has no
        /// exceptions; otherwise the view keeps the entered values and shows the errors.
        /// </summary>
        public override void OnAddNew()
        {
            /* Insert data to table*/
            UID02603EE objRetEntity = _UID02603EM.AddNew(_UID02603EV.Entity);
            
            ZZTrace.Debug(ZFILE_NAME, "...123456...DATA_STATUS_CODE2 " + objRetEntity.DATA_STATUS_CODE);
            foreach (LogisticException oException in objRetEntity.Exceptions)
            {
                ZZTrace.Debug(ZFILE_NAME, "...123456...Exceptions " + oException.Name + " - " + oException.Logistic + " - " + oException.Refx);
            }
            
            ZZTrace.Debug(ZFILE_NAME, "...123456...Count " + objRetEntity.Exceptions.Count);
            
            if (objRetEntity.Exceptions.Count == 0)
            {
                Trans.Commit();

                _UID02603EV.Entity = objRetEntity;
                _UID02603EV.ZZVIEW_STATUS_CODE = _UID02603EV.ZZEventStatus;
                _UID02603EV.ZZVIEW_STAGEU_CODE = _UID02603EV.ZZEventStage;
            }
            
            _UID02603EV.Exceptions = objRetEntity.Exceptions;
        }

        /// <summary>
        /// After a successful delete, OnRetrieve("NEXT") reloads using the current entity and sets
        /// the view's exceptions. Those exceptions are then replaced by the delete's own list,
        /// which is empty on this path.
        /// </summary>
        public override void OnDelete()
        {
            
            /* Delete data from table*/
            UID02603EE objRetEntity = _UID02603EM.Delete(_UID02603EV.Entity);
            
            if (objRetEntity.Exceptions.Count == 0)
            {
                Trans.Commit();
                // Runs after Commit, so the retrieve sees the committed state. OnRetrieve sets
                // status and stage only for a Verified result, while the two lines after this call
                // set them in every case.
                OnRetrieve("NEXT");
                _UID02603EV.ZZVIEW_STATUS_CODE = _UID02603EV.ZZEventStatus;
                _UID02603EV.ZZVIEW_STAGEU_CODE = _UID02603EV.ZZEventStage;
            }
            _UID02603EV.Exceptions = objRetEntity.Exceptions;

        }

        /// <summary>
        /// Passes the action code, defined code, current view status and the sender name UID02603E
        /// to UserDefine. Unlike the add, update, delete and default handlers, it issues no Commit.
        /// </summary>
        public override void OnUserDef(string cAction_Code, string cDefined_Code)
        {
            _XEventArgs.UDEF_CODE = cDefined_Code;
            _XEventArgs.Events = cAction_Code;
            _XEventArgs.STATUS_CODE = _UID02603EV.ZZVIEW_STATUS_CODE;
            _XEventArgs.Sender = "UID02603E";
            /* Execute user define event*/
            UID02603EE objRetEntity = _UID02603EM.UserDefine(_XEventArgs, _UID02603EV.Entity);

            if (objRetEntity.Exceptions.Count == 0)
            {
                _UID02603EV.Entity = objRetEntity;
                _UID02603EV.ZZVIEW_STATUS_CODE = _UID02603EV.ZZEventStatus;
                _UID02603EV.ZZVIEW_STAGEU_CODE = _UID02603EV.ZZEventStage;
                ZZTrace.Debug(ZFILE_NAME, cAction_Code + "," + cDefined_Code);
            }
            _UID02603EV.Exceptions = objRetEntity.Exceptions;
        }
        #endregion

        /// <summary>
        /// Opens a writable StreamContext on DbName, which OnInit sets, so OnInit has to run first.
        /// It shares the context with the business object and lets base.Process run the handlers. A
        /// LogisticException is added to the view's exceptions and the transaction is rolled back,
        /// while any other exception is only traced and the view gets no message for it. The
        /// finally block closes the context in every case.
        /// </summary>
        public override void Process()
        {

            try
            {
                Trans = new StreamContext(DbName);
                Trans.Writeable = true;

                /* Assign database context to M class */
                _UID02603EM.Trans = Trans;

                // The business object receives the transaction and live block before Initialize,
                // and both before base.Process dispatches to any handler.
                _UID02603EM.ZZLiveBlock = _UID02603EV.ZZLiveBlock;
                _UID02603EM.Initialize();
                    
                base.Process();
                ZZTrace.Debug(ZFILE_NAME, "Process");
            }
            catch (LogisticException e)
            {
                _UID02603EV.Exceptions.Add(e);
                ZZTrace.Error(ZFILE_NAME, e);
                // A failed rollback is traced but not rethrown, so the original error remains the
                // one added to the view.
                try
                {
                    Trans.RollBack();
                }
                catch (Exception e2)
                {
                    ZZTrace.Error(ZFILE_NAME, e2);
                }
            }
            catch (Exception e)
            {
                ZZTrace.Error(ZFILE_NAME, e);
                // After a non-logistic exception, rollback errors are swallowed without any trace.
                try
                {
                    Trans.RollBack();
                }
                catch (Exception)
                {
                }
            }

            finally
            {
                // If the StreamContext constructor throws, Trans has not been assigned here.
                if (Trans != null) Trans.Close();
                ZZTrace.Debug(ZFILE_NAME, "Finally");
            }

        }

        /// <summary>
        /// Lets the view read the request first, then copies its database name, event args and view
        /// status into the base class and its logon id into the business object. setValue runs
        /// last, after these copies.
        /// </summary>
        public override void OnInit(HttpContext objHttpContext)
        {

            _UID02603EV.OnInit(objHttpContext);
            DbName = _UID02603EV.DbName;
            ZZEventArgs = _UID02603EV.ZZEventArgs;
            ZZVIEW_STATUS_CODE = _UID02603EV.ZZVIEW_STATUS_CODE;

            _UID02603EM.ZZLOGON_ID = _UID02603EV.ZZLOGON_ID;
            _UID02603EV.setValue();
        }

        public override void Render(HtmlTextWriter objTextWriter)
        {

            _UID02603EV.getValue();
			_UID02603EV.Render(objTextWriter);
        }


    }


    /// <summary>
    /// Carries one ZNVARTBM row, with five columns mapped by AttributeMapping. It also holds
    /// status, activity, security and audit values, plus the Exceptions list the UI checks after
    /// each business call.
    /// </summary>
    public class UID02603EE : EntityObject
    {
        private string _ROLE_CODE = "";
        private string _VART_CODE = "";
        private string _VART_VALUE = "";
        private string _VART_NAME01 = "";
        private bool _ACTIVE_BIT = false;

        /// <summary>
        /// Starts empty, and the UI treats an empty list as success and commits.
        /// </summary>
        public List<Dot.StreamObject.LogisticException> Exceptions = new List<Dot.StreamObject.LogisticException>();

        private string _DATA_ATVT_CODE = "";
        /// <summary>
        /// Starts as "Unproven", and OnRetrieve accepts a result only when this reads "Verified".
        /// </summary>
        private string _DATA_STATUS_CODE = "Unproven";

        private string _ATVT_CODE = "";
        private string _P_DATA = "";


        private Dot.StreamObject.Wxf _Wxf = new Dot.StreamObject.Wxf();

 
        
        [AttributeMapping(TableName = "ZNVARTBM", ColumnName = "ROLE_CODE")]
        public string ROLE_CODE
        {
            get
            {
                return this._ROLE_CODE;
            }
            set
            {
                this._ROLE_CODE = value;
            }
        }

        [AttributeMapping(TableName = "ZNVARTBM", ColumnName = "VART_CODE")]
        public string VART_CODE
        {
            get
            {
                return this._VART_CODE;
            }
            set
            {
                this._VART_CODE = value;
            }
        }


        
        [AttributeMapping(TableName = "ZNVARTBM", ColumnName = "VART_VALUE")]
        public string VART_VALUE
        {
            get
            {
                return this._VART_VALUE;
            }
            set
            {
                this._VART_VALUE = value;
            }
        }


        
        [AttributeMapping(TableName = "ZNVARTBM", ColumnName = "VART_NAME01")]
        public string VART_NAME01
        {
            get
            {
                return this._VART_NAME01;
            }
            set
            {
                this._VART_NAME01 = value;
            }
        }


        
        [AttributeMapping(TableName = "ZNVARTBM", ColumnName = "ACTIVE_BIT")]
        public bool ACTIVE_BIT
        {
            get
            {
                return this._ACTIVE_BIT;
            }
            set
            {
                this._ACTIVE_BIT = value;
            }
        }

        public string DATA_STATUS_CODE
        {
            get
            {
                return this._DATA_STATUS_CODE;
            }
            set
            {
                this._DATA_STATUS_CODE = value;
            }
        }

        public string DATA_ATVT_CODE
        {
            get
            {
                return this._DATA_ATVT_CODE;
            }
            set
            {
                this._DATA_ATVT_CODE = value;
            }
        }

        public string ATVT_CODE
        {
            get
            {
                return this._ATVT_CODE;
            }
            set
            {
                this._ATVT_CODE = value;
            }
        }

        public string P_DATA
        {
            get
            {
                return this._P_DATA;
            }
            set
            {
                this._P_DATA = value;
            }
        }


        public Dot.StreamObject.Wxf Wxf
        {
            get
            {
                return _Wxf;
            }
            set
            {
                _Wxf = value;
            }
        }

        /// <summary>
        /// Builds the key string as Base64Encoder("ROLE_CODE=" + ROLE_CODE) + '|' +
        /// Base64Encoder("VART_CODE=" + VART_CODE). For ROLE_CODE "R1" and VART_CODE "V1", the
        /// encoded "ROLE_CODE=R1" and the encoded "VART_CODE=V1" are joined by '|'. Each pair is
        /// encoded separately, and the '|' between them is the separator the PICKUP split uses.
        /// </summary>
        public string PK_DATA
        {
            get
            {

                return (ZZGeneral.Base64Encoder("ROLE_CODE=" + ROLE_CODE) + '|' + ZZGeneral.Base64Encoder("VART_CODE=" + VART_CODE));
            }
        }

        /// <summary>
        /// Six security codes, a rights value and add/change audit fields, none of them mapped to a
        /// column by attribute. All start empty except the rights value, which starts at 50.
        /// </summary>
        private string _USECURITY_CODE1 = "";
        private string _USECURITY_CODE2 = "";
        private string _USECURITY_CODE3 = "";
        private string _USECURITY_CODE4 = "";
        private string _USECURITY_CODE5 = "";
        private string _USECURITY_CODE6 = "";

        private int _USECURITY_RIGHT = 50;
        private string _UZADD_DATE = "";
        private string _UZADD_USER = "";
        private string _UZCHG_DATE = "";
        private string _UZCHG_USER = "";

        public string USECURITY_CODE1
        {
            get
            {
                return this._USECURITY_CODE1;
            }
            set
            {
                this._USECURITY_CODE1 = value;
            }
        }

        public string USECURITY_CODE2
        {
            get
            {
                return this._USECURITY_CODE2;
            }
            set
            {
                this._USECURITY_CODE2 = value;
            }
        }

        public string USECURITY_CODE3
        {
            get
            {
                return this._USECURITY_CODE3;
            }
            set
            {
                this._USECURITY_CODE3 = value;
            }
        }

        public string USECURITY_CODE4
        {
            get
            {
                return this._USECURITY_CODE4;
            }
            set
            {
                this._USECURITY_CODE4 = value;
            }
        }

        public string USECURITY_CODE5
        {
            get
            {
                return this._USECURITY_CODE5;
            }
            set
            {
                this._USECURITY_CODE5 = value;
            }
        }

        public string USECURITY_CODE6
        {
            get
            {
                return this._USECURITY_CODE6;
            }
            set
            {
                this._USECURITY_CODE6 = value;
            }
        }

        public int USECURITY_RIGHT
        {
            get
            {
                return this._USECURITY_RIGHT;
            }
            set
            {
                this._USECURITY_RIGHT = value;
            }
        }

        public string UZADD_DATE
        {
            get
            {
                return this._UZADD_DATE;
            }
            set
            {
                this._UZADD_DATE = value;
            }
        }

        public string UZADD_USER
        {
            get
            {
                return this._UZADD_USER;
            }
            set
            {
                this._UZADD_USER = value;
            }
        }

        public string UZCHG_DATE
        {
            get
            {
                return this._UZCHG_DATE;
            }
            set
            {
                this._UZCHG_DATE = value;
            }
        }

        public string UZCHG_USER
        {
            get
            {
                return this._UZCHG_USER;
            }
            set
            {
                this._UZCHG_USER = value;
            }
        }



    }



}
