/*
 * Holds one row of table ZNVARTBM as a plain property bag: each of the sixteen properties reads
 * and writes its own backing field, with no checks or conversions, and carries an AttributeMapping
 * that names the table and the matching column. Strings start empty rather than null, the two
 * dates at DateTime.MinValue, the flag at false and the right at 0, so a new entity reads as blank
 * until it is filled. The empty namespaces after the class declare no types.
 */
using System;
using Dot.StreamObject;

namespace Ixlelin.Entity
{
    /// <summary>
    /// One row of table ZNVARTBM (key ROLE_CODE, VART_CODE) with its audit and security columns.
    /// </summary>
    public class ZNVARTBMEntity : EntityObject
    {
        /// <summary>
        /// Both key parts start as empty strings rather than null, so a fresh entity has a key of
        /// two empty strings.
        /// </summary>
        private string _ROLE_CODE = "";
        private string _VART_CODE = "";
        private string _VART_VALUE = "";
        private string _VART_NAME01 = "";
        private bool _ACTIVE_BIT = false;
        /// <summary>
        /// DateTime.MinValue is the "not set" value for both audit dates; nothing in this class
        /// fills the audit dates or users, so they keep their defaults unless a caller sets them.
        /// </summary>
        private DateTime _ZADD_DATE = DateTime.MinValue;
        private string _ZADD_USER = "";
        private DateTime _ZCHG_DATE = DateTime.MinValue;
        private string _ZCHG_USER = "";
        /// <summary>
        /// The six security codes are independent strings that each start empty; nothing in this
        /// class ties them to each other or to ZSECURITY_RIGHT.
        /// </summary>
        private string _ZSECURITY_CODE1 = "";
        private string _ZSECURITY_CODE2 = "";
        private string _ZSECURITY_CODE3 = "";
        private string _ZSECURITY_CODE4 = "";
        private string _ZSECURITY_CODE5 = "";
        private string _ZSECURITY_CODE6 = "";
        /// <summary>
        /// The only integer column, starting at 0 with no range enforced.
        /// </summary>
        private int _ZSECURITY_RIGHT = 0;

        /// <summary>
        /// Every attribute repeats the table name ZNVARTBM and differs only in ColumnName, which
        /// equals the property name, so renaming the table means editing all sixteen attributes.
        /// </summary>
        [AttributeMapping(TableName = "ZNVARTBM", ColumnName = "ROLE_CODE")]
        public string ROLE_CODE
        {
            get
            {
                return this._ROLE_CODE;
            }
            // The setter keeps whatever it is given, null included, so after a null is written,
            // reads return null instead of the "" default.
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

        /// <summary>
        /// A plain bool whose default false means a new entity starts inactive until it is set.
        /// </summary>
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

        /// <summary>
        /// Stores the DateTime exactly as given, Kind included; no time zone conversion or rounding
        /// happens here.
        /// </summary>
        [AttributeMapping(TableName = "ZNVARTBM", ColumnName = "ZADD_DATE")]
        public DateTime ZADD_DATE
        {
            get
            {
                return this._ZADD_DATE;
            }
            set
            {
                this._ZADD_DATE = value;
            }
        }

        [AttributeMapping(TableName = "ZNVARTBM", ColumnName = "ZADD_USER")]
        public string ZADD_USER
        {
            get
            {
                return this._ZADD_USER;
            }
            set
            {
                this._ZADD_USER = value;
            }
        }

        [AttributeMapping(TableName = "ZNVARTBM", ColumnName = "ZCHG_DATE")]
        public DateTime ZCHG_DATE
        {
            get
            {
                return this._ZCHG_DATE;
            }
            set
            {
                this._ZCHG_DATE = value;
            }
        }

        [AttributeMapping(TableName = "ZNVARTBM", ColumnName = "ZCHG_USER")]
        public string ZCHG_USER
        {
            get
            {
                return this._ZCHG_USER;
            }
            set
            {
                this._ZCHG_USER = value;
            }
        }

        /// <summary>
        /// Like the other five codes, this setter accepts any string, including null or text of any
        /// length, with no validation.
        /// </summary>
        [AttributeMapping(TableName = "ZNVARTBM", ColumnName = "ZSECURITY_CODE1")]
        public string ZSECURITY_CODE1
        {
            get
            {
                return this._ZSECURITY_CODE1;
            }
            set
            {
                this._ZSECURITY_CODE1 = value;
            }
        }

        [AttributeMapping(TableName = "ZNVARTBM", ColumnName = "ZSECURITY_CODE2")]
        public string ZSECURITY_CODE2
        {
            get
            {
                return this._ZSECURITY_CODE2;
            }
            set
            {
                this._ZSECURITY_CODE2 = value;
            }
        }

        [AttributeMapping(TableName = "ZNVARTBM", ColumnName = "ZSECURITY_CODE3")]
        public string ZSECURITY_CODE3
        {
            get
            {
                return this._ZSECURITY_CODE3;
            }
            set
            {
                this._ZSECURITY_CODE3 = value;
            }
        }

        [AttributeMapping(TableName = "ZNVARTBM", ColumnName = "ZSECURITY_CODE4")]
        public string ZSECURITY_CODE4
        {
            get
            {
                return this._ZSECURITY_CODE4;
            }
            set
            {
                this._ZSECURITY_CODE4 = value;
            }
        }

        [AttributeMapping(TableName = "ZNVARTBM", ColumnName = "ZSECURITY_CODE5")]
        public string ZSECURITY_CODE5
        {
            get
            {
                return this._ZSECURITY_CODE5;
            }
            set
            {
                this._ZSECURITY_CODE5 = value;
            }
        }

        [AttributeMapping(TableName = "ZNVARTBM", ColumnName = "ZSECURITY_CODE6")]
        public string ZSECURITY_CODE6
        {
            get
            {
                return this._ZSECURITY_CODE6;
            }
            set
            {
                this._ZSECURITY_CODE6 = value;
            }
        }

        /// <summary>
        /// Negative or very large values are kept as given, since the setter does no range check.
        /// </summary>
        [AttributeMapping(TableName = "ZNVARTBM", ColumnName = "ZSECURITY_RIGHT")]
        public int ZSECURITY_RIGHT
        {
            get
            {
                return this._ZSECURITY_RIGHT;
            }
            set
            {
                this._ZSECURITY_RIGHT = value;
            }
        }
    }
}

namespace Ixlelin.Entity.ST
{
}

namespace Ixlelin.Entity.PT
{
}

namespace Ixlelin.Entity.DC
{
}

namespace Ixlelin.Entity.BD
{
}

namespace Ixlelin.Entity.RS
{
}

namespace Ixlelin.Entity.SA
{
}
