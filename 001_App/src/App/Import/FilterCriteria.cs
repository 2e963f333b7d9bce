/*
 * Holds one filter section of a ReportDefinition and converts it to and from XML. A section is
 * either free text alone, or a parsed SQL condition with named parameters and a list of child
 * conditions; a non-empty text means the other parts stay empty. The constructor parses an element
 * in the layout WriteXml produces, and WriteXml serialises the same parts back, so the element
 * names and attributes on both sides must stay matched.
 */
namespace App.Import
{
    using System.Collections.Generic;
    using System.Xml;
    using App.Storage.Xml;
    using Expressions;
    using Sql;

    public class FilterCriteria
    {
        /// <summary>
        /// Contexto.
        /// </summary>
        private ReportDefinition contexto;

        /// <summary>
        /// Predicado.
        /// </summary>
        private string predicado;

        /// <summary>
        /// Negar condição.
        /// </summary>
        private bool negar;

        /// <summary>
        /// Condição.
        /// </summary>
        private SelectStatement condicao;

        /// <summary>
        /// Parâmetros.
        /// </summary>
        private CloneableKeyedCollection<string, BindingParameter> parametros;

        /// <summary>
        /// Ações.
        /// </summary>
        private IList<BindingCondition> acoes;

        /// <summary>
        /// Reads a section as WriteXml writes it: the text alone, or the condition, the
        /// parameters and the child conditions.
        /// </summary>
        public FilterCriteria(ReportDefinition group, XmlElement xml)
        {
            this.SetGroup(group);
            // IsAnd is true only when the attribute equals StringTable.Bh(). A missing attribute
            // reads as an empty string and gives false.
            this.SetIsAnd(xml.GetAttribute(StringTable.Bg()) == StringTable.Bh());
            this.SetText(xml.GetAttribute(StringTable.BI()));
            // Parameters are keyed by Name through GetParameterKey. Both collections are created
            // before the early return, so text-only sections have empty, non-null lists.
            this.SetParameters(new CloneableKeyedCollection<string, BindingParameter>(GetParameterKey));
            this.SetChildren(new List<BindingCondition>());
            if (!string.IsNullOrEmpty(this.GetText()))
            {
                return;
            }
            // From here the element must contain both child elements that WriteXml adds.
            // SelectSingleNode returns null for a missing one, and the access that follows then
            // throws.
            this.SetValueType(SqlStatementParser.ParseAsNode(xml.SelectSingleNode(StringTable.Bi()).InnerText));
            // Child conditions are stored inside the parameters element. Any child whose name
            // matches one of the two condition names is therefore read as a condition, and every
            // other child is read as a parameter.
            foreach (XmlNode node in xml.SelectSingleNode(StringTable.BJ()).ChildNodes)
            {
                XmlElement element = node as XmlElement;
                if (element == null)
                {
                    continue;
                }
                if (element.Name == StringTable.BK() || element.Name == StringTable.aB())
                {
                    // The first flag comes from the attribute WriteXml fills from Qualified, and
                    // the second from the element name it picks from Distinct. The clause text is
                    // parsed again from SQL.
                    this.GetChildren().Add(new BindingCondition(element.GetAttribute(StringTable.Bg()) == StringTable.Bh(), element.Name == StringTable.BK(), SqlStatementParser.CloneWhereClause(element.InnerText)));
                }
                else
                {
                    // A parameter written without a kind attribute comes back with an empty kind,
                    // because GetAttribute returns an empty string when the attribute is absent.
                    this.GetParameters().Add(new BindingParameter(element.Name, element.GetAttribute(StringTable.Bj()), element.GetAttribute(StringTable.Bg())));
                }
            }
        }

        public ReportDefinition GetGroup()
        {
            return this.contexto;
        }

        private void SetGroup(ReportDefinition value)
        {
            this.contexto = value;
        }

        public string GetText()
        {
            return this.predicado;
        }

        public void SetText(string value)
        {
            this.predicado = value;
        }

        public bool GetIsAnd()
        {
            return this.negar;
        }

        private void SetIsAnd(bool value)
        {
            this.negar = value;
        }

        public SelectStatement GetValueType()
        {
            return this.condicao;
        }

        public void SetValueType(SelectStatement value)
        {
            this.condicao = value;
        }

        public CloneableKeyedCollection<string, BindingParameter> GetParameters()
        {
            return this.parametros;
        }

        private void SetParameters(CloneableKeyedCollection<string, BindingParameter> value)
        {
            this.parametros = value;
        }

        public IList<BindingCondition> GetChildren()
        {
            return this.acoes;
        }

        private void SetChildren(IList<BindingCondition> value)
        {
            this.acoes = value;
        }

        /// <summary>
        /// Exporta para XML.
        /// </summary>
        /// <param name="xml">xml principal</param>
        public void WriteXml(XmlElement xml)
        {
            // WriteXml adds a new child to the given element and writes into that child. Reading
            // it back therefore needs the child, not the element passed here.
            XmlElement xmlContext = (XmlElement)xml.AppendChild(xml.OwnerDocument.CreateElement(StringTable.BG()));
            xmlContext.SetAttribute(StringTable.Bg(), this.GetIsAnd() ? StringTable.Bh() : StringTable.BH());

            // Text and the structured condition are exclusive in the output: once the text is
            // written, nothing else is.
            if (!string.IsNullOrEmpty(this.GetText()))
            {
                xmlContext.SetAttribute(StringTable.BI(), this.GetText());
                return;
            }

            XmlElement xmlConditional = (XmlElement)xmlContext.AppendChild(
                xmlContext.OwnerDocument.CreateElement(StringTable.Bi()));
            // The stored condition and each child clause are rendered to SQL text with default
            // options, the form the constructor parses back.
            xmlConditional.InnerText = this.GetValueType().ToSql(SqlOptions.CreateDefault());
            XmlElement xmlParameters = (XmlElement)xmlContext.AppendChild(
                xmlContext.OwnerDocument.CreateElement(StringTable.BJ()));
            foreach (BindingParameter parameter in this.GetParameters())
            {
                XmlElement xmlParameter = (XmlElement)xmlParameters.AppendChild(
                    xmlParameters.OwnerDocument.CreateElement(parameter.Name));
                xmlParameter.SetAttribute(StringTable.Bj(), parameter.ValueText);
                if (!string.IsNullOrEmpty(parameter.ValueKind))
                {
                    xmlParameter.SetAttribute(StringTable.Bg(), parameter.ValueKind);
                }
            }

            foreach (BindingCondition action in this.GetChildren())
            {
                XmlElement xmlAction = (XmlElement)xmlParameters.AppendChild(
                    xmlParameters.OwnerDocument.CreateElement(action.Distinct ? StringTable.BK() : StringTable.aB()));
                xmlAction.InnerText = action.DistinctOn.ToSql(SqlOptions.CreateDefault());
                xmlAction.SetAttribute(StringTable.Bg(), action.Qualified ? StringTable.Bh() : StringTable.BH());
            }
        }

        private static string GetParameterKey(BindingParameter parameter)
        {
            return parameter.Name;
        }
    }
}
