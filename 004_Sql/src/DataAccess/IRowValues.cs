/*
 * IRowValues is a disposable string-to-object dictionary of row values, plus Close, a
 * bool-returning Advance and GetColumns returning a ColumnDefinitionCollection.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Expressions;

namespace DataAccess {
    public interface IRowValues : IDictionary<string, object>, IEnumerable<KeyValuePair<string, object>>, IEnumerable, IDisposable, ICollection<KeyValuePair<string, object>> {
        void Close();
        bool Advance();
        ColumnDefinitionCollection GetColumns();
    }
}
