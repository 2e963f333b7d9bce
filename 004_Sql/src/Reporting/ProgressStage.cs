/*
 * Holds one level of progress: the slot from start to end out of weight units, a label used as
 * display text, and a final flag that makes ProgressReporter push the report at once.
 * ProgressReporter throws StopRequestedException once its callback returns true.
 */
using System;

namespace Reporting {
    public class ProgressStage {
        private int weight;
        private string label;
        private bool final;
        private int start;
        private int end;

        /// <summary>
        /// The shorter constructors cover exactly one unit: new ProgressStage(3, 10, "x") gives
        /// start 3, end 4, weight 10, which is 3/10 of the way.
        /// </summary>
        public ProgressStage(int sliceBegin, int sliceEnd, string name)
            : this(sliceBegin, sliceEnd, name, false) {
        }

        public ProgressStage(int sliceBegin, int sliceEnd, string name, bool isParent)
            : this(sliceBegin, sliceBegin + 1, sliceEnd, name, isParent) {
        }

        public ProgressStage(int beginValue, int endValue, int progressValue, string name, bool isParent) {
            this.SetStart(beginValue);
            this.SetEnd(endValue);
            this.SetWeight(progressValue);
            this.SetLabel(name);
            this.SetFinal(isParent);
        }

        public int GetStart() {
            return this.start;
        }

        public void SetStart(int value) {
            this.start = value;
        }

        public int GetEnd() {
            return this.end;
        }

        public void SetEnd(int value) {
            this.end = value;
        }

        public int GetWeight() {
            return this.weight;
        }

        public void SetWeight(int value) {
            this.weight = value;
        }

        public String GetLabel() {
            return this.label;
        }

        public void SetLabel(String value) {
            this.label = value;
        }

        public bool GetFinal() {
            return this.final;
        }

        public void SetFinal(bool value) {
            this.final = value;
        }
    }

    [Serializable]
    public class StopRequestedException : Exception {
        public StopRequestedException() {
        }
    }
}
