/*
 * Produces failure diagnostics: MiniDumpWriter writes a minidump of the current process through
 * DbgHelp, and ExceptionReport builds a text report. BuildReport starts with a version line built
 * from loaded assemblies whose company attribute contains a fixed text, adds an operating system
 * line, then appends the output of FormatException. FormatException writes the message, localized
 * when possible, then one line per stack frame with return type, declaring type, generic arguments
 * and parameter types through AppendTypeName, then an optional Exception.Data entry, and it
 * recurses into inner exceptions.
 */
namespace DataAccess {
    using Sql;
    using Expressions;
    using System;
    using System.Diagnostics;
    using System.Globalization;
    using System.IO;
    using System.Reflection;
    using System.Text;

    public static class MiniDumpWriter {
        /// <summary>
        /// Sequential layout with 4-byte packing holds the thread id, the exception pointers
        /// address and a flag, in the order MiniDumpWriteDump reads them. The bool marshals as a
        /// 4-byte Win32 BOOL by default.
        /// </summary>
        [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Pack = 4)]
        struct ExceptionInformation
        {
            public int ThreadId; // object owner thread
            public IntPtr ExceptionPointers;  // exception pointer
            public bool ClientPointers;
        }

        [System.Runtime.InteropServices.DllImport("DbgHelp.dll")]
        static extern bool MiniDumpWriteDump(IntPtr hProcess, int ProcessId, IntPtr hFile, OptionFlags DumpType,
            ref ExceptionInformation ExceptionParam, IntPtr UserStreamParam, IntPtr CallbackParam);

        [System.Runtime.InteropServices.DllImport("kernel32.dll")]
        private static extern int GetCurrentThreadId();


        /// <summary>
        /// Creates or overwrites FileName and asks DbgHelp to dump the current process into it,
        /// recording the calling thread and the pointers of the exception being handled, if there
        /// is one. The method returns MiniDumpWriteDump's result, while file errors throw from
        /// FileStream instead.
        /// </summary>
        public static bool WriteMiniDump(string FileName, OptionFlags dumpType)
        {
            using (FileStream fs = new FileStream(FileName, FileMode.Create))
            { 
                Process cp = Process.GetCurrentProcess();
                var mei = new ExceptionInformation();
                mei.ThreadId = GetCurrentThreadId();
                mei.ExceptionPointers = System.Runtime.InteropServices.Marshal.GetExceptionPointers();
                // True tells DbgHelp that the exception pointer lives in the dumped process's
                // address space, which holds here because that process is the current one.
                mei.ClientPointers = true;

                var ret = MiniDumpWriteDump(cp.Handle, cp.Id, fs.SafeFileHandle.DangerousGetHandle(), dumpType,
                    ref mei, (IntPtr)0, (IntPtr)0);
                fs.Flush();
                fs.Close();

                return ret;
            }
        }
    }


    public static class ExceptionReport
    {
        /// <summary>
        /// Five common types, void, object, string, int and bool, get fixed texts. Any other type
        /// is written as its assembly's simple name in brackets followed by its FullName, so a type
        /// from an assembly whose full name begins "App.Core, Version" gets the prefix [App.Core].
        /// For a generic type parameter FullName is null, and only the bracketed part appears.
        /// </summary>
        private static void AppendTypeName(StringBuilder strBuf, Type type)
        {
            string retVal = StringTable.GetText0();
            if (type == typeof(void))
                retVal = StringTable.GetText1();
            else if (type == typeof(object))
                retVal = StringTable.GetText2();
            else if (type == typeof(string))
                retVal = StringTable.GetText3();
            else if (type == typeof(int))
                retVal = StringTable.GetText4();
            else if (type == typeof(bool))
                retVal = StringTable.GetText5();
            else
            {
                string assemblyName = StringTable.GetText6();
                string assemblyFullName = type.Assembly.FullName;
                // Keeps only the text before the first comma; pos > 0 leaves the fallback text
                // when there is no comma or the comma comes first.
                int pos = assemblyFullName.IndexOf(',');
                if (pos > 0)
                    assemblyName = assemblyFullName.Substring(0, pos);
                strBuf.Append('[').Append(assemblyName).Append(']');
                retVal = type.FullName;
            }
            strBuf.Append(retVal);
        }

        /// <summary>
        /// Scans the loaded assemblies in order and lists name and version for each one whose
        /// company attribute contains a fixed text. differs turns true once such an assembly's
        /// version differs from the one seen just before it. If none differ, the list is replaced
        /// by a prefix plus the last version seen, and if no assembly matches, that version is null
        /// and only the prefix remains.
        /// </summary>
        public static string BuildReport(Exception exception) {
            string version = StringTable.GetText7();
            string firstMajorMinorVersion = null;
            bool differs = false;
            foreach (Assembly currentAssembly in AppDomain.CurrentDomain.GetAssemblies()) {
                AssemblyCompanyAttribute currentCompany = Attribute.GetCustomAttribute(currentAssembly, typeof(AssemblyCompanyAttribute)) as AssemblyCompanyAttribute;
                if (currentCompany != null && currentCompany.Company.Contains(StringTable.GetText8())) {
                    if (!string.IsNullOrEmpty(firstMajorMinorVersion) && currentAssembly.GetName().Version.ToString() != firstMajorMinorVersion) {
                        differs = true;
                    }
                    firstMajorMinorVersion = currentAssembly.GetName().Version.ToString();
                    if (version.Length > 0)
                        version += StringTable.GetText9();
                    version += currentAssembly.GetName().Name + StringTable.GetText10() + currentAssembly.GetName().Version.ToString() + StringTable.GetText11();
                }
            }
            if (!differs)
                version = StringTable.GetText12() + firstMajorMinorVersion;

            // The format receives major version, minor version, service pack and build in that
            // order, and two line breaks follow before the exception text.
            string result = version + System.Environment.NewLine + string.Format(StringTable.GetText13(), Environment.OSVersion.Version.Major, Environment.OSVersion.Version.Minor, Environment.OSVersion.ServicePack, Environment.OSVersion.Version.Build) + System.Environment.NewLine + System.Environment.NewLine;

            result += FormatException(exception);

            return result;
        }

        /// <summary>
        /// Creates a string representation for an exception that can be used for tracing.
        /// </summary>
        /// <param name="exception">The exception to represent.</param>
        /// <returns>A string representation for an exception that can be used for tracing.</returns>
        private static string FormatException(Exception exception) {
            // Null is rejected here, and BuildReport hands its argument straight to this method.
            if (exception == null)
                throw new ArgumentNullException(StringTable.GetText14());

            StringBuilder sb = new StringBuilder();
            {
                string s_Message = exception.Message;
                // The message goes through the StringLocalizer singleton only if that singleton
                // already exists, and it is passed with no format arguments.
                if (Singleton<StringLocalizer>.IsCreated)
                    s_Message = Singleton<StringLocalizer>.GetInstance().Translate(exception.Message, new object[0]);

                sb.AppendLine(s_Message);
            }

            // A StackTrace built from the exception covers the frames it passed through. An
            // exception that was never thrown has no frames, so only the message, the Data entry
            // and the inner exceptions are written.
            StackTrace stackTrace = new StackTrace(exception);
            if (stackTrace.FrameCount > 0) {
                foreach (StackFrame stackFrame in stackTrace.GetFrames()) {
                    MethodBase method = stackFrame.GetMethod();
                    MethodInfo methodInfo = method as MethodInfo;

                    // Might happen if we are out of memory or if the function
                    // does not exist because of optimization.
                    if (method != null) {
                        // Return type and Class/Instance function.
                        sb.Append(StringTable.GetText15());
                        // Only MethodInfo carries a return type, so constructors are written
                        // without one.
                        if (methodInfo != null) {
                            AppendTypeName(sb, methodInfo.ReturnType);
                            sb.Append(' ');
                        }
                        // Type
                        Type methodType = method.DeclaringType;
                        if (methodType != null) {
                            AppendTypeName(sb, methodType);
                            sb.Append('.').Append(method.Name);

                            // Add the types of the generic arguments if needed.
                            if (methodInfo != null && methodInfo.IsGenericMethod) {
                                Type[] genArgs = methodInfo.GetGenericArguments();
                                sb.Append(StringTable.GetText16());
                                for (int i = 0; i < genArgs.Length; i++) {
                                    if (i > 0)
                                        sb.Append(StringTable.GetText17());
                                    sb.Append(genArgs[i].Name);
                                }
                                sb.Append(StringTable.GetText18());
                            }
                        }
                        // Arguments
                        sb.Append(StringTable.GetText10());
                        ParameterInfo[] parms = method.GetParameters();
                        for (int i = 0; i < parms.Length; i++) {
                            if (i > 0)
                                sb.Append(StringTable.GetText9());
                            {
                                if (parms[i].ParameterType != null) {
                                    AppendTypeName(sb, parms[i].ParameterType);
                                }
                                else {
                                    sb.Append(StringTable.GetText0());
                                }
                            }
                            sb.Append(' ').Append(parms[i].Name);
                        }
                        sb.Append(StringTable.GetText11());

                        // Source location.
                        if (stackFrame.GetILOffset() != -1)
                            sb.AppendFormat(CultureInfo.InvariantCulture, StringTable.GetText19(), stackFrame.GetILOffset());

                        sb.Append(System.Environment.NewLine);
                    }
                }
            }

            // One optional Exception.Data entry, looked up under a fixed key and read as a string,
            // is appended after the frames.
            if (exception.Data.Contains(StringTable.GetText20()))
                sb.AppendLine().Append(StringTable.GetText21()).AppendLine((string)exception.Data[StringTable.GetText20()]);

            // Inner exceptions are formatted recursively after a separator line, so a chain of
            // three exceptions yields three nested sections ordered from outer to inner.
            if (exception.InnerException != null) {
                sb.AppendLine();
                sb.AppendLine(StringTable.GetText22());
                sb.AppendLine(FormatException(exception.InnerException));
            }
            return sb.ToString();
        }

    }


}
