/*
 * Defines a field attribute, usable once per field, that carries a name given to its constructor
 * and read with GetName, plus an optional, settable ForeColorName.
 */
namespace App.Storage.Xml {
    [System.AttributeUsage(System.AttributeTargets.Field, AllowMultiple=false)]
    public sealed class ColorAttribute : System.Attribute {
        private string name;
        private string foreColorName;

        public ColorAttribute(string imageName) {
            this.name = imageName;
        }

        public string GetName() {
            return this.name;
        }

        public string ForeColorName {
            get { return foreColorName; }
            set { foreColorName = value; }
        }
    }
}
