/*
 * Base of the SQL syntax tree. Each node renders itself through ToSql under a SqlOptions value,
 * and the static helpers build operator expressions, adding parentheses from the precedence each
 * node reports through GetPrecedence. AddChild and RemoveChild keep each node's parent link and
 * child list in step, and FindDescendants walks that list. Equality and child replacement work by
 * reflection over fields and properties, so subclasses get them without extra code, while Clone
 * must be overridden by any subclass that gets copied.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Text;

using Expressions;

namespace Sql {
    public abstract class SqlNode : ICloneable {
        /// <summary>
        /// The first character, a backslash, is the escape mark that UnescapeHex reads and MsJet
        /// quoting writes; the rest are the characters MsJet quoting escapes.
        /// </summary>
        internal static char[] EscapeChars = @"\.[]`".ToCharArray();
        private SqlNode parentNode;
        private readonly List<SqlNode> childNodes = new List<SqlNode>();
        protected SqlNode() {
        }

        public abstract string ToSql(SqlOptions job);

        #region Helper
        /// <summary>
        /// Joins two operand strings around an operator. ljumpType and retJumpType are the
        /// operands' precedences and rjumpType is the operator's. An operand is parenthesized when
        /// its value compares greater than the operator's, so the declaration order of
        /// XmlElementName decides. It is also parenthesized when ParenthesizeBoolOpsAlways is set
        /// and both the operand and the operator are Jf or JG.
        /// </summary>
        protected static string FormatBinary(SqlOptions job, string lstring
            , XmlElementName ljumpType, string binOperator
            , XmlElementName rjumpType, string rstring
            , XmlElementName retJumpType) {
            // Empty strings count as missing operands.
            if (lstring != null && lstring.Length == 0) {
                lstring = null;
            }
            if (rstring != null && rstring.Length == 0) {
                rstring = null;
            }
            var ret = new StringBuilder();
            if (lstring != null) {
                if (ljumpType > rjumpType
                    || (job.ParenthesizeBoolOpsAlways
                    && NeedsParentheses(rjumpType) && NeedsParentheses(ljumpType))) {
                    ret
                        .Append(
                            '(')
                        .Append(lstring)
                        .Append(
                            ')');
                }
                else {
                    ret
                        .Append(lstring);
                }
            }
            // The operator is written when both operands exist, or for a JF operator even when one
            // is missing. For example, a JF operator "-" with only "x" on the right gives "- x",
            // while any other operator with only "x" gives just "x".
            if (rjumpType == XmlElementName.JF
                || (lstring != null && rstring != null)) {
                if (lstring != null) {
                    ret
                        .Append(
                            ' ');
                }
                ret
                    .Append(
                        binOperator);
                if (rstring != null) {
                    ret
                        .Append(
                            ' ');
                }
            }
            if (rstring != null) {
                if (retJumpType > rjumpType
                    || (job.ParenthesizeBoolOpsAlways
                    && NeedsParentheses(rjumpType) && NeedsParentheses(retJumpType))) {
                    ret
                        .Append(
                            '(')
                        .Append(rstring)
                        .Append(
                            ')');
                }
                else {
                    ret
                        .Append(rstring);
                }
            }
            return ret.ToString();
        }

        public SqlNode ParentNode {
            get {
                return this.parentNode;
            }
            set {
                this.parentNode = value;
            }
        }
        public IList<SqlNode> AllChildNodes {
            get {
                return this.childNodes;
            }
        }

        /// <summary>
        /// A missing node adds no text and counts as precedence JC.
        /// </summary>
        protected static string FormatNodes(SqlOptions job, SqlNode lvalue, string binOperator, XmlElementName rjumpType, SqlNode rvalue) {
            string lstring = null;
            XmlElementName ljumpType = XmlElementName.JC;
            string rstring = null;
            XmlElementName rightrjumpType = XmlElementName.JC;
            if (lvalue != null) {
                lstring = lvalue.ToSql(job);
                ljumpType = lvalue.GetPrecedence(job);
            }

            if (rvalue != null) {
                rstring = rvalue.ToSql(job);
                rightrjumpType = rvalue.GetPrecedence(job);
            }
            return FormatBinary(job, lstring, ljumpType, binOperator, rjumpType, rstring, rightrjumpType);
        }

        protected static string FormatBinaryWithNode(SqlOptions job, string lstring
            , XmlElementName leftJumpType, string binOperator, XmlElementName rjumpType, SqlNode rvalue) {
            if (rvalue == null) {
                throw new ArgumentNullException("rvalue");
            }
            return FormatBinary(job,
                lstring, leftJumpType, binOperator, rjumpType, rvalue.ToSql(job), rvalue.GetPrecedence(job));
        }

        private static bool NeedsParentheses(XmlElementName jumpType) {
            return jumpType == XmlElementName.Jf
                || jumpType == XmlElementName.JG;
        }

        /// <summary>
        /// Turns each backslash plus the two characters after it into the character with that hex
        /// code, so a\2eb becomes a.b. Non-hex digits make int.Parse throw, and an escape cut short
        /// at the end of the input is dropped.
        /// </summary>
        internal static string UnescapeHex(string literal) {
            char escape_char = EscapeChars[0];
            var result = new StringBuilder();
            string s = null;
            foreach (var c in literal) {
                if (s != null || c == escape_char) {
                    s += c;
                }
                else {
                    result.Append(c);
                }

                if (s != null && s.Length == 3) {
                    result.Append(
                        Convert.ToChar(
                            int.Parse(s.Substring(1), NumberStyles.HexNumber)));
                    s = null;
                }
            }
            return result.ToString();
        }

        /// <summary>
        /// Quotes a name for job.SqlDialect. RenlazaProvider returns the name bare unless
        /// SqlTokenizer.IsInvalidIdentifier is true for it, in which case it wraps the name in
        /// brackets.
        /// </summary>
        protected static string QuoteIdentifier(string literal, SqlOptions job) {
            var ret = new StringBuilder();
            switch (job.SqlDialect) {
                case ProviderKind.RenlazaProvider: {
                        if (!SqlTokenizer.IsInvalidIdentifier(literal)) {
                            return literal;
                        }
                        ret
                            .Append('[')
                            .Append(literal)
                            .Append(']');
                        break;
                    }

                // Each character found in EscapeChars becomes a backslash and four hex digits, so
                // a.b gives [a\002eb].
                case ProviderKind.MsJetProvider: {
                        ret.Append('[');
                        foreach (var eachch in literal) {
                            bool converted = false;
                            for (int i = 0; i < EscapeChars.Length; i++) {
                                if (eachch == EscapeChars[i]) {
                                    ret
                                        .Append(
                                            EscapeChars[0]);
                                    ret
                                        .Append(
                                            String.Format(
                                                @"{0:x4}"
                                                , (int)eachch));
                                    converted = true;
                                    break;
                                }
                            }
                            if (!converted) {
                                ret.Append(eachch);
                            }
                        }

                        ret.Append(']');
                        break;
                    }

                // Double quotes are doubled, and brackets inside the name are left as they are.
                case ProviderKind.MsSqlProvider: {
                        ret
                            .Append(
                                '[')
                            .Append(
                                literal.Replace(@"""", @""""""))
                            .Append(
                                ']');
                        break;
                    }

                // Both of these dialects use double quotes, and MySqlProvider below uses
                // backticks, with no escaping of the name in either case.
                case ProviderKind.PostgreSqlProvider:
                case ProviderKind.OracleProvider: {
                        ret
                            .Append(
                                '"')
                            .Append(
                                literal)
                            .Append(
                                '"');
                        break;
                    }

                case ProviderKind.MySqlProvider: {
                        ret
                            .Append('`')
                            .Append(literal)
                            .Append('`');
                        break;
                    }

                default: {
                        throw new DataException(
                            @"unknown AlternativeSql"
                            , job.SqlDialect.ToString());
                    }
            }

            return ret.ToString();
        }
        #endregion

        #region Parent-Child-functions
        /// <summary>
        /// Clears ParentNode on the given node even if it was not in this node's list; null is
        /// ignored.
        /// </summary>
        public void RemoveChild(SqlNode aremovedNode) {
            if (aremovedNode != null) {
                this.AllChildNodes.Remove(aremovedNode);
                aremovedNode.ParentNode = null;
            }
        }

        public void AddChild(SqlNode aaddedNode) {
            if (aaddedNode == null) {
                return;
            }
            // A node may have only one parent, so call RemoveChild on the old parent before moving
            // it.
            if (aaddedNode.ParentNode != null) {
                throw new DataException(
                    @"aaddedNode has parent node already");
            }
            aaddedNode.ParentNode = this;
            this.AllChildNodes.Add(aaddedNode);
        }
        #endregion

        #region Object-functions
        /// <summary>
        /// Statements print as plain SQL, while other nodes are prefixed with their type name. Both
        /// use Create(false), the RenlazaProvider dialect with parameters off.
        /// </summary>
        public override string ToString() {
            if (typeof(Statement)
                .IsAssignableFrom(this.GetType())) {
                return this.ToSql(
                    SqlOptions.Create(false));
            }
            return this.GetType()
                       .ToString()
                + @": "
                + this.ToSql(
                    SqlOptions.Create(false));
        }

        /// <summary>
        /// Compares field values for IsEqualTo. Nulls match only each other, nodes compare
        /// structurally, arrays compare element by element under the same rules, and other values
        /// compare by Equals. A node v1 against a non-node v2 makes the cast throw.
        /// </summary>
        private static bool ValuesEqual(object v1, object v2) {
            if (v1 == null && v2 == null) {
                return true;
            }
            if (v1 == null || v2 == null) {
                return false;
            }
            var l = v1 as SqlNode;
            if (l != null) {
                return l.IsEqualTo(
                    (SqlNode)v2);
            }
            var l2 = v1 as Array;
            var r2 = v2 as Array;

            if (l2 != null && r2 != null) {
                if (l2.Length != r2.Length) {
                    return false;
                }
                for (var i = 0; i < l2.Length; i++) {
                    if (!ValuesEqual(
                        l2.GetValue(i)
                        , r2.GetValue(i))) {
                        return false;
                    }
                }
                return true;
            }
            // An array never equals a non-array.
            if (l2 != null || r2 != null) {
                return false;
            }
            var comparable = v1 as IComparable;
            return comparable.Equals(v2);
        }

        /// <summary>
        /// Two nodes are equal when their runtime types match and every instance field returned for
        /// that type holds an equal value. GetFields does not return private fields of base
        /// classes, so parentNode and childNodes here stay out of the comparison.
        /// </summary>
        public virtual bool IsEqualTo(SqlNode aobject) {
            if (aobject == null
                || (object)aobject.GetType() != (object)this.GetType()) {
                return false;
            }
            foreach (var field in this.GetType()
                                      .GetFields(
                    BindingFlags.Instance
                    | BindingFlags.Public
                    | BindingFlags.NonPublic)) {
                var vl = field.GetValue(this);
                var vr = field.GetValue(aobject);
                if (!ValuesEqual(vl, vr)) {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// ApplyNegation, Normalize and Simplify in SqlCondition clone leaves through this method,
        /// so each condition type they meet must override it.
        /// </summary>
        public virtual object Clone() {
            throw new DataException(
                @"you must override Clone method in subclass");
        }

        /// <summary>
        /// Collects nodes assignable to atype depth-first, each parent before its children. A
        /// matching SelectStatement child is itself collected, but its subtree is searched only
        /// when aincludeAtPhysicalSelect is true.
        /// </summary>
        public SqlNode[] FindDescendants(Type atype
            , bool aincludeSelf
            , bool aincludeAtPhysicalSelect) {
            var list = new List<SqlNode>();
            if (aincludeSelf) {
                if (atype.IsAssignableFrom(this.GetType())) {
                    list.Add(this);
                }
            }

            foreach (var child in this.AllChildNodes) {
                if (atype.IsAssignableFrom(child.GetType())) {
                    list.Add(child);
                }
                if (aincludeAtPhysicalSelect
                    || !(child is SelectStatement)) {
                    list.AddRange(child.FindDescendants(atype, false, aincludeAtPhysicalSelect));
                }
            }

            return list.ToArray();
        }

        public SqlNode[] FindDescendants(Type atype
            , bool aincludeSelf) {
            return this.FindDescendants(atype, aincludeSelf, false);
        }

        public SqlNode[] FindDescendants(Type atype) {
            return this.FindDescendants(atype, false);
        }
        #endregion

        #region AbstractDocument-Interfaces
        public virtual ColumnDataType DataType {
            get {
                return ColumnDataType.StringType;
            }
        }

        /// <summary>
        /// Precedence read by the Format helpers when placing parentheses; subclasses override it,
        /// and JD is the default.
        /// </summary>
        protected virtual XmlElementName GetPrecedence(SqlOptions job) {
            return XmlElementName.JD;
        }
        #endregion

        #region Manipulater
        /// <summary>
        /// Looks for aoldNode by reference among the SqlNode-typed public properties declared below
        /// SqlNode and outside StatementCollection&lt;&gt;. On a match it sets anewNode there;
        /// otherwise it searches each such child recursively, and the first match wins. This method
        /// does not touch ParentNode or AllChildNodes; only the property setter could.
        /// </summary>
        public virtual bool ReplaceChild(SqlNode aoldNode, SqlNode anewNode) {
            foreach (var pinfo in this.GetType()
                                     .GetProperties()) {
                if ((object)pinfo.PropertyType == typeof(SqlNode)
                    || pinfo.PropertyType.IsSubclassOf(typeof(SqlNode))) {
                    if ((object)pinfo.DeclaringType != (object)typeof(SqlNode)
                        && (object)pinfo.DeclaringType != (object)typeof(object)) {
                        if (!pinfo.DeclaringType.IsGenericType
                            || (object)pinfo.DeclaringType.GetGenericTypeDefinition() != (object)typeof(StatementCollection<>)) {
                            if ((object)pinfo.DeclaringType != (object)typeof(SqlNode)) {
                                var child = (SqlNode)pinfo.GetValue(this, null);
                                if (child != null) {
                                    if (object.ReferenceEquals(
                                        child
                                        , aoldNode)) {
                                        pinfo.SetValue(
                                            this
                                            , anewNode
                                            , null);
                                        return true;
                                    }
                                    if (child.ReplaceChild(
                                        aoldNode
                                        , anewNode)) {
                                        return true;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            return false;
        }
        #endregion
    }
}
