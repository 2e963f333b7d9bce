namespace Reporting
{
    /// <summary>
    /// A text element of its own name in report files.
    /// </summary>
    public class ReportField : TextRun
    {
        public override void Serialize(XmlObjectWriter writer)
        {
            base.Serialize(writer);
            writer.SetRootName(StringTable.GetText448());
        }
    }
}
