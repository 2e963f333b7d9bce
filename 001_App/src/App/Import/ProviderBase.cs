/*
 * Base type for providers that TemplateProcessor creates by reflection and keys by GetName.
 * Subclasses must implement GetName and Resolve. The other hooks default to doing nothing or
 * returning null, which TemplateProcessor treats as no result.
 */
namespace App.Import
{
    using System.Collections.Generic;
    using System.Xml;
    using App.Bootstrap;
    using App.Storage.Xml;

    public abstract class ProviderBase
    {
        public abstract string GetName();

        public abstract RuleNode Resolve(RuleNode node, bool creationMode);

        protected ProviderBase()
        {
        }

        public virtual void Initialize()
        {
        }

        public virtual object Invoke(ITreeView view, string method, params object[] arguments)
        {
            return null;
        }

        public virtual IList<Converter<INode, ItemHolder>> GetPairs()
        {
            return null;
        }

        public virtual void Process(XmlElement element, GroupNode group, Converter<string, RuleNode> factory)
        {
        }

        public virtual void Apply(ITreeView view, string[] arguments)
        {
        }
    }
}
