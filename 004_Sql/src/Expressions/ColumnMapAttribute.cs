using System;

namespace Expressions
{
    /// <summary>
    /// 实例对象属性和数据库字段的映射特性
    /// </summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = false)]
    public sealed class ColumnMapAttribute : Attribute
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="iName">数据库栏位名称</param>
        public ColumnMapAttribute(string iName)
            : this(iName, false)
        {
        }

        private string f_Name = "";
        private bool f_IsKey;
        /// <summary>
        /// Neither constructor sets this; it stays false unless IsTypeColumn is assigned as a named
        /// argument where the attribute is applied.
        /// </summary>
        private bool f_IsTypeColumn;
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="iName">数据库栏位名称</param>
        /// <param name="iIsKey">该栏位是否为主键</param>
        public ColumnMapAttribute(string iName, bool iIsKey)
        {
            f_Name = iName;
            // GetIsRequired reports this key flag; the single-argument constructor passes false,
            // so columns are non-key by default.
            f_IsKey = iIsKey;
        }

        /// <summary>
        /// 栏位名称
        /// </summary>
        public string GetColumnName() { return f_Name; }

        /// <summary>
        /// 是否为主键
        /// </summary>
        public bool GetIsRequired() { return f_IsKey; }

        /// <summary>
        /// 是否为类型栏位
        /// </summary>
        public bool IsTypeColumn { get { return f_IsTypeColumn; } set { f_IsTypeColumn = value; } }

    }

}
