/*
 * An immutable progress report built by one of three constructors. Each constructor picks a
 * display kind: indeterminate with a message, a percentage clamped to 0..100, or a current/total
 * count with current kept within 0..total. IsIndeterminate and IsProgressPercent tell a consumer
 * which of the numeric properties holds a value.
 */
namespace Common.Infrastructure.DataModels
{
    public class ProgressInfo
    {
        public bool IsIndeterminate { get; private set; }
        public string Message { get; private set; }
        public double ProgressPercent { get; private set; }
        public int ProgressCurrent { get; private set; }
        public int ProgressTotal { get; }
        public bool IsProgressPercent { get; private set; }
        public bool IsCancelPossible { get; private set; }

        /// <summary>
        /// Constructor for indeterminate progress (while we don't know how) long it will take.
        /// </summary>
        public ProgressInfo(string message, bool isCancelPossible = false)
        {
            Message = message;
            // The percent and count properties keep their zero defaults here, and
            // IsProgressPercent stays false.
            IsIndeterminate = true;
            IsCancelPossible = isCancelPossible;
        }

        /// <summary>
        /// Constructor for progress in percent.
        /// </summary>
        public ProgressInfo(string message, double progressPercent, bool isCancelPossible = false)
        {
            Message = message;
            // Clamped to 0..100, so 120 becomes 100 and -5 becomes 0; NaN fails both comparisons
            // and is stored as NaN.
            ProgressPercent = progressPercent < 0 ? 0 : (progressPercent > 100 ? 100 : progressPercent);
            IsProgressPercent = true;
            IsIndeterminate = false;
            IsCancelPossible = isCancelPossible;
        }

        /// <summary>
        /// Constructor for progress shown in the form of "current/total"
        /// ProgressCurrent has to be &lt;= progressTotal
        /// </summary>  
        /// <param name="message">Process description.</param>
        /// <param name="progressCurrent">ProgressCurrent has to be &lt;= progressTotal.</param>
        /// <param name="progressTotal">Total value.</param>
        public ProgressInfo(string message, int progressCurrent, int progressTotal, bool isCancelPossible = false)
        {
            Message = message;
            // The total is clamped first because current is clamped against it; a negative total
            // becomes 0 and then forces current to 0.
            ProgressTotal = progressTotal < 0 ? 0 : progressTotal;
            // Example: current 7 with total 5 is stored as 5, and current -2 is stored as 0.
            ProgressCurrent = progressCurrent < 0 ? 0 : (progressCurrent > ProgressTotal ? ProgressTotal : progressCurrent);
            IsProgressPercent = false;
            IsIndeterminate = false;
            IsCancelPossible = isCancelPossible;
        }
    }
}
