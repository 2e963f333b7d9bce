using System;

namespace App.Storage.Xml {
    /// <summary>
    /// The members of LoggerBase that need a user interface. Without one, the windows, workers
    /// and names are null and the dialogs cannot be shown.
    /// </summary>
    public partial class ExceptionLogger {
        public override IWorker GetSink() {
            return null;
        }

        public override ProcessState OpenSession(string entityName, string data, ShareMode direction, LoadPriority uidProcess) {
            throw new NotSupportedException();
        }

        public override ProcessState OpenSessionWith(string entityName, string data, ShareMode direction, LoadPriority uidProcess, AccessMode sessionId) {
            throw new NotSupportedException();
        }

        public override object GetValue(string confArg) {
            return null;
        }

        public override ProcessState Resolve(object result) {
            throw new NotSupportedException();
        }

        public override void Cancel(string applyOnUidProcess) {
        }

        public override ProcessState Connect(ref string errorMsg, string method, string args, bool allowedForFailure) {
            throw new NotSupportedException();
        }

        public override string GetName() {
            return null;
        }

        public override string GetDescription() {
            return null;
        }
    }
}
