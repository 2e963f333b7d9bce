/*
 * IExpressionNode exposes IsEmpty, two bool-returning stage methods, and Root, which returns a
 * ProgressStage.
 */
namespace Reporting {
    public interface IExpressionNode {
        bool IsEmpty { get; }
        bool ReportStage(ProgressStage stage);
        bool ApplyStage(ProgressStage stage);
        ProgressStage Root();
    }
}
