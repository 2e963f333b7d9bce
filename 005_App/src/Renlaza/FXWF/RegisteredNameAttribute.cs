using System;

namespace Renlaza.FXWF
{
    /// <summary>
    /// The name a window class is created by through ErrorReporter.CreateWindow.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
    public sealed class RegisteredNameAttribute : Attribute
    {
        private string name;

        public RegisteredNameAttribute(string name)
        {
            this.name = name;
        }

        public string A()
        {
            return this.name;
        }
    }
}
