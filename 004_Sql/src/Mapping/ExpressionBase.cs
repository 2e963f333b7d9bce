/*
 * Abstract base that stores a DbSession, an object, a ValueFormatter and a MessageHandler; each
 * can be read through a public method and set only from inside the assembly, and subclasses supply
 * Initialize and Release.
 */
namespace Mapping
{
    public abstract class ExpressionBase
    {
        private DataAccess.DbSession _ParentNode;
        /// <summary>
        /// Each public getter returns the field written by the internal setter of the same name,
        /// whatever that field is called.
        /// </summary>
        public DataAccess.DbSession ParentNode() { return _ParentNode; }
        internal void SetParentNode(DataAccess.DbSession value) { _ParentNode = value; }

        private object _CurrentContext;
        public object Tag() { return _CurrentContext; }
        internal void SetTag(object value) { _CurrentContext = value; }

        private ValueFormatter _Context;
        public ValueFormatter NodeKind() { return _Context; }
        internal void SetNodeKind(ValueFormatter value) { _Context = value; }

        MessageHandler _Handler;
        public MessageHandler Alias() { return _Handler; }
        internal void SetAlias(MessageHandler value) { _Handler = value; }

        public abstract void Initialize();
        public abstract void Release();
    }
}
