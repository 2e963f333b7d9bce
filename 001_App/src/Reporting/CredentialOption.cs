/*
 * A credential option holds a name, a description and an enabled flag, which is false unless the
 * constructor is given one.
 */
namespace Reporting
{
    public struct CredentialOption
    {
        public string name;
        public string description;
        public bool isEnabled;

        public CredentialOption(string name, string description, bool isEnabled = false)
        {
            this.name = name;
            this.description = description;
            this.isEnabled = isEnabled;
        }
    }
}
