/*
 * Ordered list of active progress stages, outermost first, whose lookups return null instead of
 * throwing when asked past the end.
 */
using System;
using System.Collections.ObjectModel;

namespace Reporting {
    public class ProgressStageList : Collection<ProgressStage> {
        public ProgressStageList() {
        }

        public void AddStage(ProgressStage argument) {
            this.Add(argument);
        }

        /// <summary>
        /// Throws when the list is empty. Remove deletes the first reference-equal entry, so if one
        /// stage object was added twice, its earlier entry is the one removed.
        /// </summary>
        public ProgressStage RemoveLast() {
            var argument = this[this.Count - 1];
            this.Remove(argument);
            return argument;
        }

        public ProgressStage GetFromEnd(int n) {
            if (n >= this.Count) {
                return null;
            }
            return this[this.Count - 1 - n];
        }

        public ProgressStage PeekLast() {
            return this.GetFromEnd(0);
        }

        public ProgressStage GetAt(int index) {
            if (index > this.Count - 1) {
                return null;
            }
            return this[index];
        }
    }
}
