using System;
using System.Reflection;
using Expressions;

namespace Reporting
{
    /// <summary>
    /// A stored scan script.
    /// </summary>
    [System.Reflection.Obfuscation( Feature = "ReuseNames", ApplyToMembers = true )]
    public class ScanScript
    {
        private Guid id;
        private string name;
        private string description;
        /// <summary>
        /// Script text is kept and stored as is, in the SCRIPT column.
        /// </summary>
        private string script;

        /// <summary>
        /// Initializes a new instance of the <see cref="ScanScript"/> class.
        /// </summary>
        public ScanScript()
        {
            // Every new script gets a fresh id, and only the private setter changes it afterwards.
            Id = Guid.NewGuid();
        }

        /// <summary>
        /// Gets the id.
        /// </summary>
        [ColumnMap("ID", true)]
        public System.Guid Id
        {
            get
            {
                return id;
            }
            private set
            {
                id = value;
            }
        }

        /// <summary>
        /// Gets the name.
        /// </summary>
        [ColumnMap("NAME")]
        public string Name
        {
            get
            {
                return name;
            }
            set
            {
                name = value;
            }
        }

        /// <summary>
        /// Gets the description.
        /// </summary>
        [ColumnMap("DESCRIPTION")]
        public string Description
        {
            get
            {
                return description;
            }
            set
            {
                description = value;
            }
        }

        /// <summary>
        /// Maps the script text to the SCRIPT column, the same way the other properties map theirs.
        /// </summary>
        [ColumnMap("SCRIPT")]
        public string Script
        {
            get
            {
                return script;
            }
            set
            {
                script = value;
            }
        }
    }
}
