/*
 * Extends ScanRunner with a tally of how many of its results are in each InsertState. ChangeState
 * moves one count from an item's previous state to its next state, and the other methods read the
 * tally. Several readers hide ScanRunner members with the new modifier, so callers that need the
 * base behaviour cast to ScanRunner. Every access locks the private dictionary itself.
 */
namespace Reporting
{
    using System;
    using System.Collections.Generic;

    public class ScanTracker : ScanRunner
    {
        #region Fields (1) 

        /// <summary>
        /// The number of results in each InsertState; it is seeded with zero for eight states but
        /// not for NotSet.
        /// </summary>
        private Dictionary<InsertState, int> stateCounts;

        #endregion Fields 

        #region Constructors (2) 

        public ScanTracker(ScanJob2 imprScanJobInfo)
            : this(imprScanJobInfo, null)
        {
        }

        public ScanTracker(ScanJob2 imprScanJobInfo, Dictionary<Guid, IList<string>> idMap)
            : base(imprScanJobInfo, idMap)
        {
            this.stateCounts = new Dictionary<InsertState, int>();
            // Seeding lets readers look up any of these states without a missing-key exception.
            InsertState[] theseReqStates = new InsertState[] { InsertState.Discarded, InsertState.Inserted, InsertState.Declined, InsertState.Failed, InsertState.Inserting, InsertState.Placeholder, InsertState.WaitingForInsert, InsertState.Ignored };
            foreach (InsertState state in theseReqStates)
            {
                this.stateCounts[state] = 0;
            }
        }

        #endregion Constructors 

        #region Methods (8) 

        public int GetStateCount(InsertState state)
        {
            object obj_0;
            // Locking the private dictionary makes reads wait for ChangeState, which takes the
            // same lock.
            System.Threading.Monitor.Enter(obj_0 = this.stateCounts);
            try
            {
                return this.stateCounts[state];
            }
            finally
            {
                System.Threading.Monitor.Exit(obj_0);
            }
        }

        /// <summary>
        /// Reports whether the tracker is idle. A cancelled run is idle once nothing is inserting,
        /// and a finished run once nothing is a placeholder, waiting or inserting. A run that is
        /// still going is never idle.
        /// </summary>
        public new bool ScanRequest()
        {
            object obj_0;
            System.Threading.Monitor.Enter(obj_0 = this.stateCounts);
            try
            {
                if (base.IsCancelled())
                {
                    return this.stateCounts[InsertState.Inserting] <= 0;
                }
                if (base.IsDone() == true)
                {
                    if (this.stateCounts[InsertState.Placeholder] > 0 || this.stateCounts[InsertState.WaitingForInsert] > 0 || this.stateCounts[InsertState.Inserting] > 0)
                    {
                        return false;
                    }
                    return true;
                }
            }
            finally
            {
                System.Threading.Monitor.Exit(obj_0);
            }
            return false;
        }

        /// <summary>
        /// Stage, IsCancelled, CurrentScriptName, CountErrors and IsDone each return one tally:
        /// Placeholder, WaitingForInsert, Inserted, Failed and Declined, in that order.
        /// </summary>
        public new int Stage()
        {
            object obj_0;
            System.Threading.Monitor.Enter(obj_0 = this.stateCounts);
            try
            {
                return this.stateCounts[InsertState.Placeholder];
            }
            finally
            {
                System.Threading.Monitor.Exit(obj_0);
            }
        }

        public new int IsCancelled()
        {
            object obj_0;
            System.Threading.Monitor.Enter(obj_0 = this.stateCounts);
            try
            {
                return this.stateCounts[InsertState.WaitingForInsert];
            }
            finally
            {
                System.Threading.Monitor.Exit(obj_0);
            }
        }

        public new int CurrentScriptName()
        {
            object obj_0;
            System.Threading.Monitor.Enter(obj_0 = this.stateCounts);
            try
            {
                return this.stateCounts[InsertState.Inserted];
            }
            finally
            {
                System.Threading.Monitor.Exit(obj_0);
            }
        }

        public int CountErrors()
        {
            object obj_0;
            System.Threading.Monitor.Enter(obj_0 = this.stateCounts);
            try
            {
                return this.stateCounts[InsertState.Failed];
            }
            finally
            {
                System.Threading.Monitor.Exit(obj_0);
            }
        }

        public new int IsDone()
        {
            object obj_0;
            System.Threading.Monitor.Enter(obj_0 = this.stateCounts);
            try
            {
                return this.stateCounts[InsertState.Declined];
            }
            finally
            {
                System.Threading.Monitor.Exit(obj_0);
            }
        }

        /// <summary>
        /// Moves one count from previous to next, skipping the decrement for NotSet, so an item's
        /// first transition only adds. For example, Placeholder to WaitingForInsert turns counts of
        /// 1 and 0 into 0 and 1. next must be one of the seeded states, or the lookup throws.
        /// </summary>
        internal void ChangeState(InsertState previous, InsertState next)
        {
            object obj_0;
            System.Threading.Monitor.Enter(obj_0 = this.stateCounts);
            try
            {
                if (previous != InsertState.NotSet)
                {
                    this.stateCounts[previous] = (this.stateCounts[previous] - 1);
                }
                this.stateCounts[next] = (this.stateCounts[next] + 1);
            }
            finally
            {
                System.Threading.Monitor.Exit(obj_0);
            }
        }
 
        #endregion Methods 
    }
}
