/*
 * Tags provider methods with names; TemplateProcessor.ResolveWithHandler invokes the first public
 * method whose attribute name equals a rule node's name, instead of calling the provider's
 * Resolve.
 */
using System;

namespace App.Bootstrap
{
    /// <summary>
    /// Méthode permettant d'initialiser spécifiquement un attribut.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
    public class HandlerAttribute : Attribute
    {
        private string name;

        public HandlerAttribute(string name)
        {
            SetName(name);
        }

        public string GetName()
        {
            return name;
        }
        private void SetName(string value)
        {
            name = value;
        }
    }
}
