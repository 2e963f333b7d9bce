using System.Data;
using Sql;

namespace Expressions
{
    /// <summary>
    /// Joins two conditions with And or Or, or negates one condition with Not (the left side is
    /// then null).
    /// </summary>
    public class BinaryCondition : SqlCondition
    {
        private SortOrder opType;
        private SqlCondition leftCondition;
        private SqlCondition rightCondition;

        public BinaryCondition(SortOrder opType, SqlCondition rightCondition)
            : this(opType, null, rightCondition)
        {
        }

        public BinaryCondition(SortOrder opType, SqlCondition leftCondition, SqlCondition rightCondition)
        {
            OPType = opType;
            LeftCondition = leftCondition;
            RightCondition = rightCondition;
        }

        public SortOrder OPType
        {
            get { return opType; }
            set { opType = value; }
        }

        public SqlCondition LeftCondition
        {
            get { return leftCondition; }
            set
            {
                RemoveChild(leftCondition);
                AddChild(value);
                leftCondition = value;
            }
        }

        public SqlCondition RightCondition
        {
            get { return rightCondition; }
            set
            {
                RemoveChild(rightCondition);
                AddChild(value);
                rightCondition = value;
            }
        }

        public override string ToSql(SqlOptions options)
        {
            switch (OPType)
            {
                case SortOrder.And:
                    return FormatNodes(options, LeftCondition, options.ApplyKeywordCase("and"), XmlElementName.Jf, RightCondition);
                case SortOrder.Or:
                    return FormatNodes(options, LeftCondition, options.ApplyKeywordCase("or"), XmlElementName.JG, RightCondition);
                default:
                    return FormatNodes(options, null, options.ApplyKeywordCase("not"), XmlElementName.JF, RightCondition);
            }
        }

        protected override XmlElementName GetPrecedence(SqlOptions options)
        {
            switch (OPType)
            {
                case SortOrder.And:
                    return XmlElementName.Jf;
                case SortOrder.Or:
                    return XmlElementName.JG;
                default:
                    return XmlElementName.JF;
            }
        }

        public override bool Matches(DataRow row)
        {
            switch (OPType)
            {
                case SortOrder.And:
                    return LeftCondition.Matches(row) && RightCondition.Matches(row);
                case SortOrder.Or:
                    return LeftCondition.Matches(row) || RightCondition.Matches(row);
                default:
                    return !RightCondition.Matches(row);
            }
        }

        public override object Clone()
        {
            return new BinaryCondition(OPType, (SqlCondition)QueryFactory.CloneOrNull(LeftCondition), (SqlCondition)QueryFactory.CloneOrNull(RightCondition));
        }
    }
}
