/*
 * A string-keyed dictionary of arbitrary values for extra select attributes. The protected
 * constructor lets serialization rebuild it through Dictionary's serialization support.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Sql
{
    /// <summary>
    /// select 文の拡張属性を指定します。
    /// </summary>
    [Serializable]
    public class NamedValueDictionary : Dictionary<string, object>
    {
        protected NamedValueDictionary(SerializationInfo info, StreamingContext context)
            : base(info, context)
        { }

        /// <summary>
        /// NamedValueDictionary クラスの新しいインスタンスを初期化します。
        /// </summary>
        public NamedValueDictionary()
        {
        }
    }
}
