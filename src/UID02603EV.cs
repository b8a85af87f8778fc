/*
 * Builds and renders a web maintenance screen for ZNVARTBM rows: an entry form for ROLE_CODE,
 * VART_CODE, VART_VALUE, VART_NAME01 and ACTIVE_BIT, plus a paged grid with a column lookup.
 * OnInit must run first. It reads request status values, resolves the logon id and language from a
 * live block, and creates the shared Trans. It then builds the form controls, custom fields,
 * permission-gated captions and lookup options, and registers them all with a Window. setValue
 * copies control text into the entity, and getValue copies the entity back into controls and panel
 * values. Render builds the toolbar, writes the view status back into the status data, adds grid
 * filters from the role code and lookup, and writes the window.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Collections.Generic;
using System.Security.Cryptography;

using System.IO;
using System.Web;
using System.Data.Common;
using System.Data.SqlClient;
using System.Data.OleDb;
using Dot.StreamObject;
using Ixlelin.Framework;
using Ixlelin.Framework.UI;
using Ixlelin.Framework.Util;
using Ixlelin.Framework.Business;
using Ixlelin.Framework.Component;

using Ixlelin.Entity.ST;
using Ixlelin.Entity.PT;
using Ixlelin.Entity.DC;
using Ixlelin.Entity.BD;
using Ixlelin.Entity.RS;
using Ixlelin.Entity.SA;

namespace Ixlelin.UserPanel
{
	/// <summary>
	/// UID02603E
	/// </summary>
	public class UID02603EV
	{
		//---Variable declaration.
		private const string ZFILE_NAME="UID02603EV";
		/// <summary>
		/// Handed to the grid panel as ZZMUKI_EDITION in OnInit.
		/// </summary>
		private const string IXLELIN_EDITION="MIN";
		/// <summary>
		/// Record that setValue fills from the controls and getValue copies back into them; Render
		/// reads its DATA_STATUS_CODE and PK_DATA, and the Entity property can swap it.
		/// </summary>
		private UID02603EE _UID02603EEntity = new UID02603EE();
		private string _ATVT_CODE="";
		//##
		private string UID_CODE="UID02603E";
		/// <summary>
		/// Set in OnInit from ZZGeneral.DbName() before Trans is created, then handed to the
		/// lookup, captions, form, grid and window.
		/// </summary>
		private string _DbName="";
		private string _DATA_STATUS_CODE="NONE";
		private string _LOGON_LANG="";
		/// <summary>
		/// Key into XLiveManagement; OnInit uses it to read LOGON_ID, and LOGON_LANG when the
		/// status data has none.
		/// </summary>
		private string _ZZLiveBlock="";
		private string _ZZEventOpts="";
		private string _ZZVIEW_STATUS_CODE="";
		private string _ZZVIEW_STAGEU_CODE="";
		private string _ZZEventStatus="";
		private string _ZZEventStage="";
		private string _ZZEventArgs="";
		private string _ZZLOGON_ID="";
		private XForm oXForm;
		private WebPanels objWebPanels=new WebPanels();
		private XEventArgs objXEventArgs=new XEventArgs();
		private XConvert _Convert=new XConvert();
		private ZZDocsPermission _DocsPermission=new ZZDocsPermission();
		private ZZCaptions _Captions=new ZZCaptions();
		private XStatus _STATUS_DATA=new XStatus();
		private WebLookup _WebLookup=new WebLookup();
		private WebOption _WebOption=new WebOption();
		private Window oWindow=new Window();
		/// <summary>
		/// Created once in OnInit from DbName and shared by the converter, permissions, tabs,
		/// lookup, custom fields, toolbars, grid and window, so Render depends on OnInit having
		/// run.
		/// </summary>
		private StreamContext Trans;
		private WebBTNS objWebBTNS=new WebBTNS();
		private WebCellsPanel _WebCellsPanel=new WebCellsPanel();
		/// <summary>
		/// Editable controls for the five entity columns; setValue and getValue map each one to the
		/// entity property of the same suffix.
		/// </summary>
		private WebTextBox objZNVARTBM_ROLE_CODE=new WebTextBox();
		private WebTextBox objZNVARTBM_VART_CODE=new WebTextBox();
		private WebTextBox objZNVARTBM_VART_VALUE=new WebTextBox();
		private WebTextBox objZNVARTBM_VART_NAME01=new WebTextBox();
		private WebCheckBox objZNVARTBM_ACTIVE_BIT=new WebCheckBox();

		/// <summary>
		/// Read-only captions that are placed on the form only when the security access check in
		/// OnInit passes, though getValue fills their text either way.
		/// </summary>
		private WebCaption objZNVARTBM_USECURITY_CODE1=new WebCaption();
		private WebCaption objZNVARTBM_USECURITY_CODE2=new WebCaption();
		private WebCaption objZNVARTBM_USECURITY_CODE3=new WebCaption();
		private WebCaption objZNVARTBM_USECURITY_CODE4=new WebCaption();
		private WebCaption objZNVARTBM_USECURITY_CODE5=new WebCaption();
		private WebCaption objZNVARTBM_USECURITY_CODE6=new WebCaption();
		private WebCaption objZNVARTBM_UZADD_DATE=new WebCaption();
		private WebCaption objZNVARTBM_UZADD_USER=new WebCaption();
		private WebCaption objZNVARTBM_UZCHG_DATE=new WebCaption();
		private WebCaption objZNVARTBM_UZCHG_USER=new WebCaption();
		private WebCaption objZNVARTBM_USECURITY_RIGHT=new WebCaption();
		private WebCaption objZNVARTBM_USTAGE_CODE=new WebCaption();
		private WebHideBox objDATA_VFS_UXDIR_CODE=new WebHideBox();
		private WebCaption objZNVARTBM_XUID_CODE=new WebCaption();
		/// <summary>
		/// Collects every custom-field control built in OnInit, in the order the custom-field list
		/// returns them.
		/// </summary>
		private List<AComponent> _ZZCDFElect=new List<AComponent>();
		/// <summary>
		/// Passed to the window in Render just before it is drawn.
		/// </summary>
		public List<LogisticException> Exceptions=new List<LogisticException>();
		//---End of variable declaration

		public void setValue()
		{
			// When the status data's IsPostBack entry is empty, a non-empty lnk_ request value
			// replaces the text box value for the two key columns. Example: with IsPostBack empty
			// and lnk_ZNVARTBM_ROLE_CODE=ADMIN, ROLE_CODE becomes ADMIN whatever the box holds;
			// with IsPostBack set, the box text is kept.
			_UID02603EEntity.ROLE_CODE=_Convert.ToString(objZNVARTBM_ROLE_CODE.Text);
			if (_STATUS_DATA["IsPostBack"] == "")
			{
				if (ZZGeneral.XRequest("lnk_ZNVARTBM_ROLE_CODE") != "")
				{
					_UID02603EEntity.ROLE_CODE=ZZGeneral.XRequest("lnk_ZNVARTBM_ROLE_CODE");
				}
			}
			_UID02603EEntity.VART_CODE=_Convert.ToString(objZNVARTBM_VART_CODE.Text);
			if (_STATUS_DATA["IsPostBack"] == "")
			{
				if (ZZGeneral.XRequest("lnk_ZNVARTBM_VART_CODE") != "")
				{
					_UID02603EEntity.VART_CODE=ZZGeneral.XRequest("lnk_ZNVARTBM_VART_CODE");
				}
			}
			// These three always come from the controls; ACTIVE_BIT goes through
			// _Convert.ToBoolean on the checkbox text, the reverse of the ToString in getValue.
			_UID02603EEntity.VART_VALUE=_Convert.ToString(objZNVARTBM_VART_VALUE.Text);
			_UID02603EEntity.VART_NAME01=_Convert.ToString(objZNVARTBM_VART_NAME01.Text);
			_UID02603EEntity.ACTIVE_BIT=_Convert.ToBoolean(objZNVARTBM_ACTIVE_BIT.Text);
		} //Methods-setValue

		public void getValue()
		{
			// Stores the key values as panel entries for this UID_CODE before filling the
			// controls, so other panels can read them.
			objWebPanels[UID_CODE,"XROLE_CODE"]=_Convert.ToString(_UID02603EEntity.ROLE_CODE);
			objWebPanels[UID_CODE,"XVART_CODE"]=_Convert.ToString(_UID02603EEntity.VART_CODE);
			objZNVARTBM_ROLE_CODE.Text=_Convert.ToString(_UID02603EEntity.ROLE_CODE);
			objZNVARTBM_VART_CODE.Text=_Convert.ToString(_UID02603EEntity.VART_CODE);
			objZNVARTBM_VART_VALUE.Text=_Convert.ToString(_UID02603EEntity.VART_VALUE);
			objZNVARTBM_VART_NAME01.Text=_Convert.ToString(_UID02603EEntity.VART_NAME01);
			objZNVARTBM_ACTIVE_BIT.Text=_Convert.ToString(_UID02603EEntity.ACTIVE_BIT);
			// Security and audit captions take the entity strings as they are; only
			// USECURITY_RIGHT is turned into text with ToString.
			objZNVARTBM_USECURITY_CODE1.Text=_UID02603EEntity.USECURITY_CODE1;
			objZNVARTBM_USECURITY_CODE2.Text=_UID02603EEntity.USECURITY_CODE2;
			objZNVARTBM_USECURITY_CODE3.Text=_UID02603EEntity.USECURITY_CODE3;
			objZNVARTBM_USECURITY_CODE4.Text=_UID02603EEntity.USECURITY_CODE4;
			objZNVARTBM_USECURITY_CODE5.Text=_UID02603EEntity.USECURITY_CODE5;
			objZNVARTBM_USECURITY_CODE6.Text=_UID02603EEntity.USECURITY_CODE6;
			objZNVARTBM_USECURITY_RIGHT.Text=_UID02603EEntity.USECURITY_RIGHT.ToString();
			objZNVARTBM_UZADD_DATE.Text=_UID02603EEntity.UZADD_DATE;
			objZNVARTBM_UZADD_USER.Text=_UID02603EEntity.UZADD_USER;
			objZNVARTBM_UZCHG_DATE.Text=_UID02603EEntity.UZCHG_DATE;
			objZNVARTBM_UZCHG_USER.Text=_UID02603EEntity.UZCHG_USER;
		} //Methods-getValue

		/// <summary>
		/// Search text that Render pairs with ZZWebOption to add a lookup filter to the grid.
		/// </summary>
		public string ZZLookup
		{
			get
			{
				return _WebLookup.Text;
			}
			set
			{
				_WebLookup.Text=value;
			}
		}//_WebLookup

		/// <summary>
		/// Selected lookup option: a single column, ZZLOOKUP_ANY_COLUMN, or a text holding ';' that
		/// Render passes on as a field list.
		/// </summary>
		public string ZZWebOption
		{
			get
			{
				return _WebOption.Text;
			}
			set
			{
				_WebOption.Text=value;
			}
		}//ZZWebOption

		/// <summary>
		/// OnInit replaces this with the panels from dbTab, so a value set before OnInit does not
		/// survive.
		/// </summary>
		public WebPanels ZZPanels
		{
			get
			{
				return objWebPanels;
			}
			set
			{
				objWebPanels=value;
			}
		}

		public UID02603EE Entity
		{
			get
			{
				return _UID02603EEntity;
			}
			set
			{
				_UID02603EEntity=value;
			}
		}

		public string DbName
		{
			get
			{
				return _DbName;
			}
			set
			{
				_DbName=value;
			}
		}//DbName

		public string ZZLiveBlock
		{
			get
			{
				return _ZZLiveBlock;
			}
			set
			{
				_ZZLiveBlock=value;
			}
		}

		public string ZZLOGON_ID
		{
			get
			{
				return _ZZLOGON_ID;
			}
			set
			{
				_ZZLOGON_ID=value;
			}
		} //Logon Id

		public string ZZEventOpts
		{
			get
			{
				return _ZZEventOpts;
			}
			set
			{
				_ZZEventOpts=value;
			}
		} //ZZEventOpts

		public string ZZVIEW_STATUS_CODE
		{
			get
			{
				return _ZZVIEW_STATUS_CODE;
			}
			set
			{
				_ZZVIEW_STATUS_CODE=value;
			}
		}
		public string ZZVIEW_STAGEU_CODE
		{
			get
			{
				return _ZZVIEW_STAGEU_CODE;
			}
			set
			{
				_ZZVIEW_STAGEU_CODE=value;
			}
		}

		public string ZZEventStatus
		{
			get
			{
				return _ZZEventStatus;
			}
			set
			{
				_ZZEventStatus=value;
			}
		}

		public string ZZEventStage
		{
			get
			{
				return _ZZEventStage;
			}
			set
			{
				_ZZEventStage=value;
			}
		}

		public string ZZEventArgs
		{
			get
			{
				return _ZZEventArgs;
			}
			set
			{
				_ZZEventArgs=value;
			}
		}

		public string LOGON_LANG
		{
			get
			{
				return _LOGON_LANG;
			}
			set
			{
				_LOGON_LANG=value;
			}
		}

		public string ATVT_CODE
		{
			get
			{
				return _ATVT_CODE;
			}
			set
			{
				_ATVT_CODE=value;
			}
		}

		public string DATA_STATUS_CODE
		{
			get
			{
				return _DATA_STATUS_CODE;
			}
			set
			{
				_DATA_STATUS_CODE=value;
			}
		}

	   /// <summary>
	   /// Steps run in a fixed order: status data, then Trans, then live block and converter,
	   /// captions, tabs, lookup options, form controls, custom fields, gated captions,
	   /// dependencies, grid, and finally the window's own OnInit.
	   /// </summary>
	   public void OnInit(HttpContext objHttpContext)
	   {		
			UID_CODE="UID02603E";
			DbName = ZZGeneral.DbName();
			// The status data is initialized from the request before any entry is read, and it
			// receives this screen's UID and SQL codes.
			_STATUS_DATA.OnInit(objHttpContext);
			_STATUS_DATA["ZZXUID_CODE"]=UID_CODE;
			_STATUS_DATA["ZZUSQL_CODE"]="QID02603E";
			ZZEventOpts=_STATUS_DATA["ZZEventOpts"];
			ZZLiveBlock=_STATUS_DATA["ZZLiveBlock"];
			LOGON_LANG=_STATUS_DATA["LOGON_LANG"];
			ZZEventStatus=_STATUS_DATA["ZZEventStatus"];
			ZZEventStage=_STATUS_DATA["ZZEventStage"];
			ZZEventArgs=_STATUS_DATA["ZZEventArgs"];
			ZZVIEW_STATUS_CODE=_STATUS_DATA["ZZVIEW_STATUS_CODE"];
			ZZVIEW_STAGEU_CODE=_STATUS_DATA["ZZVIEW_STAGEU_CODE"];
			Trans=new StreamContext(DbName);

			ZZTrace.Debug(ZFILE_NAME,"...123456...---" + ZZLiveBlock);
			XLiveManagement objLiveManagement= XLiveManagement.getInstance();
			objLiveManagement.DbName=DbName;
			// LOGON_ID always comes from the live block; LOGON_LANG comes from it only when the
			// status data gave an empty value.
			ZZLOGON_ID=objLiveManagement[ZZLiveBlock].getValue("LOGON_ID");
			if (LOGON_LANG == "")
			{
				LOGON_LANG=objLiveManagement[ZZLiveBlock].getValue("LOGON_LANG");
			}

		//=Convert=
			_Convert.ZZLiveBlock=ZZLiveBlock;
			_Convert.Trans=Trans;

		//=Captions=			
			_Captions=new ZZCaptions();
			_Captions.DbName=DbName;


			_DocsPermission.Trans=Trans;

			// dbTab creates the panel set for this UID; assigning it replaces the initial
			// WebPanels instance before it reaches the window.
			dbTab objdbTab=new dbTab();
			objdbTab.UID_CODE=UID_CODE;
			objdbTab.Trans=Trans;
			objdbTab.Create();
			objWebPanels=objdbTab.Panels;


			oWindow.AddPanels(objWebPanels);
			oWindow.Trans = Trans;
			oWindow.ZZLiveBlock=ZZLiveBlock;
			oWindow.LOGON_LANG=LOGON_LANG;

			ZZSetting objSetting=new ZZSetting();
			objSetting.Trans=Trans;
			// Captions are loaded here, before the first Caption lookup below.
			_Captions.LoadCaption();

			_WebOption.Name="Txt_Quick_Field";
			_WebOption.STATUS_CODE="VIEW";
			_WebOption.VIEW_STATUS_CODE="VIEW";
			// The setting is read with "YES" passed as its default; when it is true, the
			// any-column option goes in first and the option's STATUS_CODE and VIEW_STAGEU_CODE
			// become HIDDEN.
			bool ZZLOOKUP_ANY_COLUMN=objSetting.getBoolean("ZZLOOKUP_ANY_COLUMN","YES");
			if (ZZLOOKUP_ANY_COLUMN)
			{
				_WebOption.Add("ZZLOOKUP_ANY_COLUMN",_Captions.Caption(UID_CODE,"lbl_ZZLOOKUP_ANY_COLUMN"));
				_WebOption.STATUS_CODE="HIDDEN";
				_WebOption.VIEW_STAGEU_CODE="HIDDEN";
			}
			// Each option value is a table.column name; Render hands the selected value to
			// AddXWhereClause as the column to search.
			_WebOption.Add("ZNVARTBM.ROLE_CODE",_Captions.Caption(UID_CODE,"lbl_ROLE_CODE"));
			_WebOption.Add("ZNVARTBM.VART_CODE",_Captions.Caption(UID_CODE,"lbl_VART_CODE"));
			_WebOption.Add("ZNVARTBM.VART_VALUE",_Captions.Caption(UID_CODE,"lbl_VART_VALUE"));
			_WebOption.Add("ZNVARTBM.VART_NAME01",_Captions.Caption(UID_CODE,"lbl_VART_NAME01"));

			// The lookup shares the option list, so the option list must be filled before the
			// window uses the lookup.
			_WebLookup.UGET_CODE="QDD02603E";
			_WebLookup.Trans=Trans;
			_WebLookup.DbName=DbName;
			_WebLookup.XWebOption=_WebOption;
			oWindow.AddLookUp(_WebLookup);

			XOption Opt=new XOption();
			Opt.UID_CODE=UID_CODE;
			Opt.Trans=Trans;

			XDepend _XDepend=new XDepend();
			_XDepend.UID_CODE=UID_CODE;
			_XDepend.Trans=Trans;

		//##StartForm
            oXForm=new XForm();
            oXForm.UID_CODE=UID_CODE;
            oXForm.DbName=DbName;

				// Key columns: ROLE_CODE (12 characters) and VART_CODE (20) are compulsory with
				// STATUS_CODE ADDNEW only, while the later fields carry ADDNEW,UPDATE; Index
				// values 102000 to 107000 give their order.
				objZNVARTBM_ROLE_CODE.Name="Txt_ZNVARTBM_ROLE_CODE";
				objZNVARTBM_ROLE_CODE.OnBlurEvents="";
				objZNVARTBM_ROLE_CODE.Length=12;
				objZNVARTBM_ROLE_CODE.Height=0;
				objZNVARTBM_ROLE_CODE.Decimal_Point=0;
				objZNVARTBM_ROLE_CODE.STATUS_CODE="ADDNEW";
				objZNVARTBM_ROLE_CODE.Compulsory=true;
				objZNVARTBM_ROLE_CODE.Caption=_Captions.Caption(UID_CODE,"lbl_ROLE_CODE");
				objZNVARTBM_ROLE_CODE.COLSPAN=1;
				objZNVARTBM_ROLE_CODE.ROWSPAN=1;
				objZNVARTBM_ROLE_CODE.Index=102000;
				objZNVARTBM_ROLE_CODE.NEW_LINE=true;
				objZNVARTBM_ROLE_CODE.NEW_CELL=true;
				objZNVARTBM_ROLE_CODE.LINE_REVEAL=false;
				oXForm.AddObject(objZNVARTBM_ROLE_CODE);
				objZNVARTBM_VART_CODE.Name="Txt_ZNVARTBM_VART_CODE";
				objZNVARTBM_VART_CODE.OnBlurEvents="";
				objZNVARTBM_VART_CODE.Length=20;
				objZNVARTBM_VART_CODE.Height=0;
				objZNVARTBM_VART_CODE.Decimal_Point=0;
				objZNVARTBM_VART_CODE.STATUS_CODE="ADDNEW";
				objZNVARTBM_VART_CODE.Compulsory=true;
				objZNVARTBM_VART_CODE.Caption=_Captions.Caption(UID_CODE,"lbl_VART_CODE");
				objZNVARTBM_VART_CODE.COLSPAN=1;
				objZNVARTBM_VART_CODE.ROWSPAN=1;
				objZNVARTBM_VART_CODE.Index=104000;
				objZNVARTBM_VART_CODE.NEW_LINE=true;
				objZNVARTBM_VART_CODE.NEW_CELL=true;
				objZNVARTBM_VART_CODE.LINE_REVEAL=false;
				oXForm.AddObject(objZNVARTBM_VART_CODE);
				objZNVARTBM_VART_VALUE.Name="Txt_ZNVARTBM_VART_VALUE";
				objZNVARTBM_VART_VALUE.OnBlurEvents="";
				objZNVARTBM_VART_VALUE.Length=20;
				objZNVARTBM_VART_VALUE.Height=0;
				objZNVARTBM_VART_VALUE.Decimal_Point=0;
				objZNVARTBM_VART_VALUE.STATUS_CODE="ADDNEW,UPDATE";
				objZNVARTBM_VART_VALUE.Compulsory=false;
				objZNVARTBM_VART_VALUE.Caption=_Captions.Caption(UID_CODE,"lbl_VART_VALUE");
				objZNVARTBM_VART_VALUE.COLSPAN=1;
				objZNVARTBM_VART_VALUE.ROWSPAN=1;
				objZNVARTBM_VART_VALUE.Index=105000;
				objZNVARTBM_VART_VALUE.NEW_LINE=true;
				objZNVARTBM_VART_VALUE.NEW_CELL=true;
				objZNVARTBM_VART_VALUE.LINE_REVEAL=false;
				oXForm.AddObject(objZNVARTBM_VART_VALUE);
				objZNVARTBM_VART_NAME01.Name="Txt_ZNVARTBM_VART_NAME01";
				objZNVARTBM_VART_NAME01.OnBlurEvents="";
				objZNVARTBM_VART_NAME01.Length=40;
				objZNVARTBM_VART_NAME01.Height=0;
				objZNVARTBM_VART_NAME01.Decimal_Point=0;
				objZNVARTBM_VART_NAME01.STATUS_CODE="ADDNEW,UPDATE";
				objZNVARTBM_VART_NAME01.Compulsory=false;
				objZNVARTBM_VART_NAME01.Caption=_Captions.Caption(UID_CODE,"lbl_VART_NAME01");
				objZNVARTBM_VART_NAME01.COLSPAN=1;
				objZNVARTBM_VART_NAME01.ROWSPAN=1;
				objZNVARTBM_VART_NAME01.Index=106000;
				objZNVARTBM_VART_NAME01.NEW_LINE=true;
				objZNVARTBM_VART_NAME01.NEW_CELL=true;
				objZNVARTBM_VART_NAME01.LINE_REVEAL=false;
				oXForm.AddObject(objZNVARTBM_VART_NAME01);
				// The checkbox has Length 0 and is still marked compulsory.
				objZNVARTBM_ACTIVE_BIT.Name="Txt_ZNVARTBM_ACTIVE_BIT";
				objZNVARTBM_ACTIVE_BIT.OnBlurEvents="";
				objZNVARTBM_ACTIVE_BIT.Length=0;
				objZNVARTBM_ACTIVE_BIT.Height=0;
				objZNVARTBM_ACTIVE_BIT.Decimal_Point=0;
				objZNVARTBM_ACTIVE_BIT.STATUS_CODE="ADDNEW,UPDATE";
				objZNVARTBM_ACTIVE_BIT.Compulsory=true;
				objZNVARTBM_ACTIVE_BIT.Caption=_Captions.Caption(UID_CODE,"lbl_ACTIVE_BIT");
				objZNVARTBM_ACTIVE_BIT.COLSPAN=1;
				objZNVARTBM_ACTIVE_BIT.ROWSPAN=1;
				objZNVARTBM_ACTIVE_BIT.Index=107000;
				objZNVARTBM_ACTIVE_BIT.NEW_LINE=true;
				objZNVARTBM_ACTIVE_BIT.NEW_CELL=true;
				objZNVARTBM_ACTIVE_BIT.LINE_REVEAL=false;
				oXForm.AddObject(objZNVARTBM_ACTIVE_BIT);


				//;
				//;CDF Panel
				//;
				ZZCDF objCDF=new ZZCDF();
				objCDF.UID_CODE=UID_CODE;
				objCDF.Trans=Trans;
				// Process fills ZZCDFS; each entry becomes a control chosen by CDF_TP_CODE: D
				// gives a date box, L a checkbox, N a float box, and any other code a text box.
				// Example: CDF_CODE X1, type N, COLUMN_NULLABLE false gives a compulsory
				// WebFloatBox named Txt_CDF_X1.
				objCDF.Process();
				foreach (VContexts objCDFItem in objCDF.ZZCDFS)
				{
					AComponent newWebBox;
					if (objCDFItem.getValue("CDF_TP_CODE") == "D")
					{
						newWebBox=new WebDateBox();
					}
					else if (objCDFItem.getValue("CDF_TP_CODE") == "L")
					{
						newWebBox=new WebCheckBox();
					}
					else if (objCDFItem.getValue("CDF_TP_CODE") == "N")
					{
						newWebBox=new WebFloatBox();
					}
					else
					{
						newWebBox=new WebTextBox();
					}
					newWebBox.Name="Txt_CDF_" + objCDFItem.getValue("CDF_CODE");
					// Length, decimals, status and order come from the custom-field entry; ORDINAL
					// is used as Index, on the same scale as the fixed fields' 102000 to 107000.
					newWebBox.Length=objCDFItem.getInteger("CDF_LENGTH");
					newWebBox.Height=1;
					newWebBox.Decimal_Point=objCDFItem.getInteger("DECIMAL_POINT");
					newWebBox.STATUS_CODE=objCDFItem.getValue("STATUS_CODE");
					newWebBox.Compulsory=!objCDFItem.getBoolean("COLUMN_NULLABLE");
					// An entry with a LABEL_ID uses the translated caption; an empty LABEL_ID
					// falls back to CDF_NAME01 as plain text.
					if (objCDFItem.getValue("LABEL_ID") != "")
					{
						newWebBox.Caption=_Captions.Caption(UID_CODE,objCDFItem.getValue("LABEL_ID"));
					}
					else
					{
						newWebBox.Caption=objCDFItem.getValue("CDF_NAME01");
					}
					newWebBox.COLSPAN=1;
					newWebBox.ROWSPAN=1;
					newWebBox.Index=objCDFItem.getInteger("ORDINAL");
					newWebBox.NEW_LINE=true;
					newWebBox.NEW_CELL=true;
					newWebBox.LINE_REVEAL=false;
					_ZZCDFElect.Add(newWebBox);
					oXForm.AddObject(newWebBox);
				} //.foreach

				// The security and audit captions are added through AuthObject only when the logon
				// id has the SECURITY_CODE access right for this UID.
				if (_DocsPermission.AccessRight(UID_CODE,ZZLOGON_ID,"SECURITY_CODE"))
				{
				//;
				//; UDSecurity Section
				//;
		//- ToStage
					objZNVARTBM_USECURITY_CODE1.NEW_LINE=true;
					objZNVARTBM_USECURITY_CODE1.Name="Txt_ZNVARTBM_USECURITY_CODE1";
					objZNVARTBM_USECURITY_CODE1.Caption=_Captions.Caption(UID_CODE,"lbl_USECURITY_CODE1");
					oXForm.AuthObject(objZNVARTBM_USECURITY_CODE1);
		//- ToUser
					objZNVARTBM_USECURITY_CODE2.Name="Txt_ZNVARTBM_USECURITY_CODE2";
					objZNVARTBM_USECURITY_CODE2.Caption=_Captions.Caption(UID_CODE,"lbl_USECURITY_CODE2");
					oXForm.AuthObject(objZNVARTBM_USECURITY_CODE2);
		//- AccDate
					objZNVARTBM_USECURITY_CODE3.NEW_LINE=true;
					objZNVARTBM_USECURITY_CODE3.Name="Txt_ZNVARTBM_USECURITY_CODE3";
					objZNVARTBM_USECURITY_CODE3.Caption=_Captions.Caption(UID_CODE,"lbl_USECURITY_CODE3");
					oXForm.AuthObject(objZNVARTBM_USECURITY_CODE3);
		//- AccUser
					objZNVARTBM_USECURITY_CODE4.Name="Txt_ZNVARTBM_USECURITY_CODE4";
					objZNVARTBM_USECURITY_CODE4.Caption=_Captions.Caption(UID_CODE,"lbl_USECURITY_CODE4");
					oXForm.AuthObject(objZNVARTBM_USECURITY_CODE4);
		//- AppDate
					objZNVARTBM_USECURITY_CODE5.NEW_LINE=true;
					objZNVARTBM_USECURITY_CODE5.Name="Txt_ZNVARTBM_USECURITY_CODE5";
					objZNVARTBM_USECURITY_CODE5.Caption=_Captions.Caption(UID_CODE,"lbl_USECURITY_CODE5");
					oXForm.AuthObject(objZNVARTBM_USECURITY_CODE5);
		//- AppUser
					objZNVARTBM_USECURITY_CODE6.Name="Txt_ZNVARTBM_USECURITY_CODE6";
					objZNVARTBM_USECURITY_CODE6.Caption=_Captions.Caption(UID_CODE,"lbl_USECURITY_CODE6");
					oXForm.AuthObject(objZNVARTBM_USECURITY_CODE6);
		//- UserId
					objZNVARTBM_USECURITY_RIGHT.NEW_LINE=true;
					objZNVARTBM_USECURITY_RIGHT.Name="Txt_ZNVARTBM_USECURITY_RIGHT";
					objZNVARTBM_USECURITY_RIGHT.Caption=_Captions.Caption(UID_CODE,"lbl_USECURITY_RIGHT");
					oXForm.AuthObject(objZNVARTBM_USECURITY_RIGHT);
		//- UseStage
					objZNVARTBM_USTAGE_CODE.NEW_LINE=false;
					objZNVARTBM_USTAGE_CODE.Name="Txt_ZNVARTBM_USTAGE_CODE";
					objZNVARTBM_USTAGE_CODE.Caption=_Captions.Caption(UID_CODE,"lbl_USTAGE_CODE");
					oXForm.AuthObject(objZNVARTBM_USTAGE_CODE);

		//;
		//; DXS Section
		//;
		//- AddDate
					objZNVARTBM_UZADD_DATE.NEW_LINE=true;
					objZNVARTBM_UZADD_DATE.Name="Txt_ZNVARTBM_UZADD_DATE";
					objZNVARTBM_UZADD_DATE.Caption=_Captions.Caption(UID_CODE,"lbl_UZADD_DATE");
					oXForm.AuthObject(objZNVARTBM_UZADD_DATE);
		//- AddUser
					objZNVARTBM_UZADD_USER.Name="Txt_ZNVARTBM_UZADD_USER";
					objZNVARTBM_UZADD_USER.Caption=_Captions.Caption(UID_CODE,"lbl_UZADD_USER");
					oXForm.AuthObject(objZNVARTBM_UZADD_USER);
		//- ChgDate
					objZNVARTBM_UZCHG_DATE.NEW_LINE=true;
					objZNVARTBM_UZCHG_DATE.Name="Txt_ZNVARTBM_UZCHG_DATE";
					objZNVARTBM_UZCHG_DATE.Caption=_Captions.Caption(UID_CODE,"lbl_UZCHG_DATE");
					oXForm.AuthObject(objZNVARTBM_UZCHG_DATE);
		//- ChgUser
					objZNVARTBM_UZCHG_USER.Name="Txt_ZNVARTBM_UZCHG_USER";
					objZNVARTBM_UZCHG_USER.Caption=_Captions.Caption(UID_CODE,"lbl_UZCHG_USER");
					oXForm.AuthObject(objZNVARTBM_UZCHG_USER);
				}

		//=+==== Vfs
				//;
				//; VFS Section
				//;
				objDATA_VFS_UXDIR_CODE.Name="Txt_DATA_VFS_UXDIR_CODE";
				objDATA_VFS_UXDIR_CODE.Caption=_Captions.Caption(UID_CODE,"lbl_UXDIR_CODE");
				objDATA_VFS_UXDIR_CODE.NEW_CELL=true;
				objDATA_VFS_UXDIR_CODE.NEW_LINE=true;
				objDATA_VFS_UXDIR_CODE.Index=102002;
				objDATA_VFS_UXDIR_CODE.STATUS_CODE="HIDDEN";
				oXForm.AddObject(objDATA_VFS_UXDIR_CODE);

		//==+= sys_XUID_CODE	
				objZNVARTBM_XUID_CODE.NEW_LINE=true;
				objZNVARTBM_XUID_CODE.Name="Txt_ZNVARTBM_XUID_CODE";
				objZNVARTBM_XUID_CODE.Caption=_Captions.Caption(UID_CODE,"lbl_XUID_CODE");
				// The UID caption gets fixed text and is added whether or not the access check
				// passed.
				objZNVARTBM_XUID_CODE.Text="UID02603E";
				oXForm.AuthObject(objZNVARTBM_XUID_CODE);
				_Captions.Caption(UID_CODE,"lbl_XUID_CODE");

				// Dependencies are processed after every control is on the form and then attached
				// to it.
				_XDepend.Process();
				oXForm.AddXDepend(_XDepend.Depends);

		//##EndForm

			oWindow.AddWebForm(oXForm);

		//;StartBlock1_UID
			_WebCellsPanel.ZZMUKI_EDITION = IXLELIN_EDITION;
			// Grid panel named Wxf that reads through QID02603E, 15 rows a page; its OnInit runs
			// before WxfLook_Up is set.
			_WebCellsPanel.Name="Wxf";
			_WebCellsPanel.UID_CODE=UID_CODE;
			_WebCellsPanel.USQL_CODE="QID02603E";
			_WebCellsPanel.STATUS_CODE="VIEW";
			_WebCellsPanel.IsRender=true;
			_WebCellsPanel.DbName=DbName;
			_WebCellsPanel.PageSize=15;
			_WebCellsPanel.OnInit(objHttpContext);
			_WebCellsPanel.WxfLook_Up=true;

			// The grid is registered only when USQL_CODE is non-empty; here it was set to
			// QID02603E just above.
			if (_WebCellsPanel.USQL_CODE != "")
			{
			   oWindow.AddWxfPanel(_WebCellsPanel);
			}

		//;EndBlock1_UID
			oWindow.DbName=DbName;
			// The window is initialized last, once its panels, lookup, form and grid have all been
			// added.
			oWindow.OnInit(objHttpContext);


	   } //.Method-OnInit
	   /// <summary>
	   /// Needs OnInit to have run on this instance, since it uses Trans, the panels, the grid and
	   /// the window built there.
	   /// </summary>
	   public void Render(HtmlTextWriter objTextWriter)
	   {
			// Publishes the grid's view status and the current stage into this UID's panel values.
			objWebPanels.setValue(UID_CODE,"view_status",_WebCellsPanel.VIEW_STATUS);
			objWebPanels[UID_CODE,"stage"]=ZZVIEW_STAGEU_CODE;
			dbToolbar dbBottomBar=new dbToolbar();
			// Toolbar of the UPDATE buttons, chosen by the entity's DATA_STATUS_CODE; only this
			// bar's buttons are added to the window below.
			dbBottomBar.BTNS_CODE="UPDATE;";
			dbBottomBar.UID_CODE=UID_CODE;
			dbBottomBar.Trans=Trans;
			dbBottomBar.DATA_STATUS_CODE=_UID02603EEntity.DATA_STATUS_CODE;
			dbBottomBar.Process();
			objWebBTNS=dbBottomBar.XWebBTNS;

			ZZBTNS objFunsBtns=new ZZBTNS();
			objFunsBtns.BTNS_CODE="UID02603E_FUNS;Basic_VFS";
			objFunsBtns.UID_CODE=UID_CODE;
			objFunsBtns.BTN_CLASS_CODE="FUNS";
			objFunsBtns.Trans=Trans;
			objFunsBtns.DATA_STATUS_CODE=_UID02603EEntity.DATA_STATUS_CODE;
			objFunsBtns.Process();

			ZZBTNS objPrintBtns=new ZZBTNS();
			objPrintBtns.BTNS_CODE="ADVANCE;UID02603E";
			objPrintBtns.UID_CODE=UID_CODE;
			objPrintBtns.BTN_CLASS_CODE="PRINT";
			objPrintBtns.VIEW_STAGEU_CODE=ZZVIEW_STAGEU_CODE;
			objPrintBtns.Trans=Trans;
			objPrintBtns.DATA_STATUS_CODE=_UID02603EEntity.DATA_STATUS_CODE;
			objPrintBtns.Process();

			oWindow.AddToolBar(objWebBTNS);

		//= Data Panel
			objZNVARTBM_USTAGE_CODE.Text=ZZVIEW_STAGEU_CODE;

			// Writing the view codes back into the status data lets the next request's OnInit read
			// them again.
			_STATUS_DATA["ZZVIEW_STATUS_CODE"]=ZZVIEW_STATUS_CODE;
			_STATUS_DATA["ZZVIEW_STAGEU_CODE"]=ZZVIEW_STAGEU_CODE;

			oWindow.VIEW_STATUS_CODE=ZZVIEW_STATUS_CODE;
			oWindow.VIEW_STAGEU_CODE=ZZVIEW_STAGEU_CODE;
			_WebCellsPanel.Trans=Trans;
			_WebCellsPanel.VIEW_STATUS_CODE=ZZVIEW_STATUS_CODE;
			_WebCellsPanel.VIEW_STAGEU_CODE=ZZVIEW_STAGEU_CODE;

		//;StartBlock1
			_WebCellsPanel.ZZEventArgs=ZZEventArgs;
			// The grid gets the entity's PK_DATA as its pointer value.
			_WebCellsPanel.Pointer_Value=_UID02603EEntity.PK_DATA;

			if (_WebCellsPanel.USQL_CODE != "")
			{
				// The first filter takes ROLE_CODE from the panel values stored under UID02603A,
				// not under this screen's UID.
				_WebCellsPanel.AddSimpleWhereClause("ZNVARTBM","ROLE_CODE",objWebPanels["UID02603A","XROLE_CODE"]);
				// A lookup filter is added only when both the option and the search text are
				// non-empty.
				if (_WebOption.Text != "" && _WebLookup.Text != "")
				{
					string strLOOKUP_Fields;
					strLOOKUP_Fields="";
					// Expanded column list for the any-column case:
					// ";ZNVARTBM.ROLE_CODE;ZNVARTBM.VART_CODE;ZNVARTBM.VART_VALUE;ZNVARTBM.VART_NAME01",
					// starting with ';'.
					strLOOKUP_Fields+=";ZNVARTBM.ROLE_CODE";
					strLOOKUP_Fields+=";ZNVARTBM.VART_CODE";
					strLOOKUP_Fields+=";ZNVARTBM.VART_VALUE";
					strLOOKUP_Fields+=";ZNVARTBM.VART_NAME01";

					ZZTrace.Error(ZFILE_NAME,"lookup_xxxxxx" + _WebOption.Text);
					// An option holding ';' is passed on as a field list, ZZLOOKUP_ANY_COLUMN is
					// replaced by the four-column list, and anything else is one column. Example:
					// option ZNVARTBM.VART_CODE with text ABC calls AddXWhereClause("",
					// "ZNVARTBM.VART_CODE", "ABC").
					if (_WebOption.Text.IndexOf(";") >= 0)
					{
						_WebCellsPanel.AddXWhereClause("ZZLOOKUP_ANY_COLUMN",_WebOption.Text,_WebLookup.Text);
					}
					else if (_WebOption.Text == "ZZLOOKUP_ANY_COLUMN")
					{
						_WebCellsPanel.AddXWhereClause("ZZLOOKUP_ANY_COLUMN",strLOOKUP_Fields,_WebLookup.Text);
					}
					else
					{
						_WebCellsPanel.AddXWhereClause("",_WebOption.Text,_WebLookup.Text);
					}
				}


				// Two further filters: ROLE_CODE from the form's text box, and LOGON_ID fixed to
				// Everyone.
				_WebCellsPanel.AddSimpleWhereClause("ZNVARTBM","ROLE_CODE",objZNVARTBM_ROLE_CODE.Text);
				_WebCellsPanel.AddSimpleWhereClause("ZNVARTBM","LOGON_ID","Everyone");
			}
		//;EndBlock1
			_WebCellsPanel.Process();

			// The window takes the status data holding the updated view codes, plus the
			// exceptions, before it renders.
			oWindow.WindowsStatus=_STATUS_DATA;
			oWindow.UID_CODE="UID02603E";
			oWindow.Template="";
			oWindow.Trans=Trans;
			oWindow.Exceptions=Exceptions;

			oWindow.Render(objTextWriter);

	   } //.Method-Render
	}
}
