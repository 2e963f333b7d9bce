/*
 * Tracks a stack of nested progress stages and turns it into a percentage and two lines of text,
 * which a timer passes to the callback every 250 ms. ReportStage pushes a stage, computes the
 * figures through ApplyStage and then pops the stage with Root. ApplyStage on its own leaves the
 * stage in place as an outer level for later stages. The figures are written and read under
 * syncRoot. Once the callback returns true, the stop flag stays set and every later ApplyStage
 * throws StopRequestedException.
 */
using System;
using System.Threading;

namespace Reporting {
    public class ProgressReporter : IExpressionNode, IDisposable {
        private Timer timer;
        private int percent;
        private String topText;
        private String bottomText;
        private ColumnComparison callback;
        private Formatter topFormatter;
        private Formatter bottomFormatter;
        private bool stopRequested;

        private Object syncRoot = new Object();
        private ProgressStageList stages = new ProgressStageList();

        public ProgressReporter(ColumnComparison callback) {
            this.callback = callback;
            // -1 means nothing has been reported yet: OnTimer skips the callback, and the first
            // ApplyStage calls it at once.
            this.percent = -1;
            // Due time 0 starts ticking at once. The ticks run on thread-pool threads, which is
            // why OnTimer takes the lock.
            this.timer = new Timer(this.OnTimer, null, 0, 250);
        }

        public Formatter GetTopFormatter() {
            return this.topFormatter;
        }

        public void SetTopFormatter(Formatter value) {
            this.topFormatter = value;
        }

        public Formatter GetBottomFormatter() {
            return this.bottomFormatter;
        }

        public void SetBottomFormatter(Formatter value) {
            this.bottomFormatter = value;
        }

        public bool IsEmpty() {
            return this.stopRequested;
        }

        bool IExpressionNode.IsEmpty {
            get { return this.IsEmpty(); }
        }

        private void SetStopRequested(bool value) {
            this.stopRequested = value;
        }

        private void OnTimer(Object state) {
            lock (this.syncRoot) {
                if (this.percent < 0) {
                    return;
                }
                if (this.callback(this.percent, this.topText, this.bottomText)) {
                    this.SetStopRequested(true);
                }
            }
        }

        public bool ReportStage(ProgressStage progress) {
            if (progress == null) {
                throw new ArgumentNullException(@"progress");
            }

            // Root pops the stage that ApplyStage pushed, so the list ends as it began; if
            // ApplyStage throws, nothing is popped.
            var ret = this.ApplyStage(progress);
            this.Root();
            return ret;
        }

        public bool ApplyStage(ProgressStage progress) {
            if (progress == null) {
                throw new ArgumentNullException(@"progress");
            }

            if (this.IsEmpty()) {
                throw new StopRequestedException();
            }

            this.stages.AddStage(progress);

            string debugMessage;
            // Without formatters, the top line is the outermost stage's label and the bottom line
            // is the second stage's label, or empty when only one stage exists.
            if (this.topFormatter != null) {
                debugMessage = this.topFormatter(this.stages);
            }
            else {
                var argument = this.stages.GetAt(0);
                debugMessage = argument != null ? argument.GetLabel() : String.Empty;
            }

            string oneLiner;
            if (this.bottomFormatter != null) {
                oneLiner = this.bottomFormatter(this.stages);
            }
            else {
                var argument = this.stages.GetAt(1);
                oneLiner = argument != null ? argument.GetLabel() : String.Empty;
            }

            // Folds the stages from innermost to outermost: each stage maps the inner fraction
            // into its slot and divides by its weight. For example, outer start 1, end 2, weight 4
            // over inner start 5, end 6, weight 10: the inner gives 5/10 = 0.5, the outer gives (1
            // + 0.5)/4 = 0.375, so percent is 37. A weight of 0 or less resets the fraction to 0.
            var num = 0.0;
            for (var i = this.stages.Count - 1; i >= 0; i--) {
                var argument = this.stages[i];
                if (argument.GetWeight() > 0) {
                    num = (argument.GetStart() + num * (argument.GetEnd() - argument.GetStart())) / argument.GetWeight();
                }
                else {
                    num = 0.0;
                }
            }

            bool flag;
            lock (this.syncRoot) {
                // A final stage, or the very first report, goes to the callback now instead of at
                // the next tick. OnTimer can take syncRoot again here because Monitor locks are
                // reentrant.
                flag = progress.GetFinal();
                if (this.percent < 0) {
                    flag = true;
                }

                this.percent = (int)(num * 100.0);
                this.topText = debugMessage;
                this.bottomText = oneLiner;

                if (flag) {
                    this.OnTimer(null);
                }
            }
            return false;
        }

        public ProgressStage Root() {
            return this.stages.RemoveLast();
        }

        protected virtual void Dispose4(bool disposing) {
            if (disposing) {
                this.timer.Dispose();
            }
        }

        #region IDisposable Members
        public void Dispose() {
            this.Dispose4(true);
            GC.SuppressFinalize(
                this);
        }
        #endregion
    }
}
