/*
 * Keeps six counters: one per category for three categories, plus a flagged tally for each. It
 * also checks the insert count against a limit derived from the installed licenses. AddCount
 * applies a change to one category. EvaluateWith tries a move between categories, asks
 * GetDueNotice whether the limit is broken, and then restores the insert and update counts. A
 * problem is returned as a LicenseException object rather than thrown.
 */
namespace App.Import
{
    using b;
    using DataAccess;
    using Sql;
    using Reporting;
    using System;
    using System.Collections.Generic;

    public class ScanCounters
    {
        #region Fields (6) 

        private int insertCount;
        private int updateCount;
        private int deleteCount;
        private int retryCount;
        private int errorCount;
        private int skipCount;

        #endregion Fields 

        #region Constructors (1) 

        public ScanCounters()
        {
            
        }

        #endregion Constructors 

        #region Methods (8) 

        public int GetInsertCount()
        {
            return this.insertCount;
        }

        private void SetInsertCount(int value)
        {
            this.insertCount = value;
        }

        /// <summary>
        /// Adds one to category str and, unless flag is set, takes one from category str2, then
        /// checks the limit. The saved insert and update counts are written back afterwards, so for
        /// those two only the returned notice remains.
        /// </summary>
        public LicenseException EvaluateWith(string str, string str2, bool flag)
        {
            int num = this.GetInsertCount();
            int num2 = this.GetUpdateCount();
            if (!flag)
            {
                this.AddCount(str2, -1, false);
            }
            this.AddCount(str, 1, false);
            LicenseException fi = this.GetDueNotice();
            this.SetInsertCount(num);
            this.SetUpdateCount(num2);
            return fi;
        }

        /// <summary>
        /// UserEditable moves the delete count, None moves the update count, and any other value
        /// moves the insert count. When flag is set, the matching skip, error or retry count moves
        /// by the same num.
        /// </summary>
        public void AddCount(string str, int num, bool flag)
        {
            if (str == CredentialMethods.UserEditable)
            {
                this.SetDeleteCount(this.GetDeleteCount() + num);
                if (flag)
                {
                    this.SetSkipCount(this.GetSkipCount() + num);
                }
            }
            else if (str == CredentialMethods.None)
            {
                this.SetUpdateCount(this.GetUpdateCount() + num);
                if (flag)
                {
                    this.SetErrorCount(this.GetErrorCount() + num);
                }
            }
            else
            {
                this.SetInsertCount(this.GetInsertCount() + num);
                if (flag)
                {
                    this.SetRetryCount(this.GetRetryCount() + num);
                }
            }
        }

        public int GetUpdateCount()
        {
            return this.updateCount;
        }

        private void SetUpdateCount(int value)
        {
            this.updateCount = value;
        }

        public int GetDeleteCount()
        {
            return this.deleteCount;
        }

        private void SetDeleteCount(int value)
        {
            this.deleteCount = value;
        }

        public int GetRetryCount()
        {
            return this.retryCount;
        }

        private void SetRetryCount(int value)
        {
            this.retryCount = value;
        }

        public int GetErrorCount()
        {
            return this.errorCount;
        }

        private void SetErrorCount(int value)
        {
            this.errorCount = value;
        }

        public int GetSkipCount()
        {
            return this.skipCount;
        }

        private void SetSkipCount(int value)
        {
            this.skipCount = value;
        }

        /// <summary>
        /// The delete and skip counts are left unchanged.
        /// </summary>
        public void ResetAll()
        {
            this.SetInsertCount(0);
            this.SetUpdateCount(0);
            this.SetRetryCount(0);
            this.SetErrorCount(0);
        }

        public LicenseException GetDueNotice()
        {
            // The sum of the numbers read from matching licenses; zero means no license supplied
            // one.
            int limit = 0;
            bool flag = false;
            foreach (License entry in Singleton<LicenseList>.GetInstance())
            {
                if (NameComparer.A(entry.GetProductCode(), StringTable.bb()))
                {
                    DateTime now = DateTime.Now;
                    DateTime? e = entry.GetExpirationDate();
                    // A license counts as expired only once the current time is more than 24 hours
                    // past its expiration date; a license with no date never expires.
                    DateTime? expiry = (e.HasValue) ? new DateTime?(e.GetValueOrDefault() + new TimeSpan(24, 0, 0)) : null;
                    if ((expiry.HasValue ? (now > expiry.GetValueOrDefault()) : false))
                    {
                        flag = true;
                    }
                    if (entry.GetKind().StartsWith(StringTable.cz()))
                    {
                        // The text after the fifth character is parsed and added, so two matching
                        // licenses with 10 and 5 there give a limit of 15.
                        limit += int.Parse(entry.GetKind().Substring(5));
                    }
                }
            }
            if (limit == 0)
            {
                // When no license set a limit, system mode uses -1, which any non-negative insert
                // count exceeds. Otherwise the limit is the sum of two stored numbers.
                limit = (Singleton<DataStore>.GetInstance().IsSystemMode()) ? -1 : (int.Parse(StringTable.DA()) + int.Parse(StringTable.Da()));
            }
            // Returns a notice when a license has expired or the insert count is above the limit,
            // and null otherwise.
            if (flag || (this.GetInsertCount() > limit))
            {
                return new LicenseException(this.GetInsertCount(), limit, flag);
            }
            return null;
        }

        public void ResetRetryAndErrors()
        {
            this.SetRetryCount(0);
            this.SetErrorCount(0);
        }

        public override string ToString()
        {
            string format = StringTable.DB();
            // The format arguments are in this order: insert, retry, update, error.
            object[] args = new object[] { this.GetInsertCount(), this.GetRetryCount(), this.GetUpdateCount(), this.GetErrorCount() };
            return string.Format(format, args);
        }
 
        #endregion Methods 
    }
}
