using System.ComponentModel;

namespace Configuration
{
    /// <summary>
    /// The system message call (FormatMessage from the system table, buffer allocated, inserts
    /// ignored) that DumpCharacterTable uses, through its managed equivalent: the message text of
    /// a Win32 error code. Returns the length of the text, 0 when there is none.
    /// </summary>
    internal static class CharacterConversion
    {
        public static int A(int flags, int source, int messageId, int languageId, ref string buffer, int size, int arguments)
        {
            buffer = new Win32Exception(messageId).Message;
            if (buffer.Length > size)
                buffer = buffer.Substring(0, size);
            return buffer.Length;
        }
    }
}
