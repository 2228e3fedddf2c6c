namespace PrinoZa.Client
{
    /// <summary>
    /// E-mail texts of the field time pages; the placeholders are filled with string.Format.
    /// </summary>
    public static class Resources
    {
        /// <summary>{0} job, {1} employee name.</summary>
        public const string EmailPayroll_Subject = "Layoff on job {0}: {1}";
        /// <summary>{0} job, {1} name, {2} employee id, {3} laid off, {4} rated by, {5} payroll notes, {6} layoff notes.</summary>
        public const string EmailPayroll = "<p>Job: {0}<br>Employee: {1} ({2})<br>Laid off: {3}<br>Rated by: {4}</p><p>Notes to payroll: {5}</p><p>Performance notes: {6}</p>";
        /// <summary>{0} job, {1} employee name.</summary>
        public const string EmailTradeChanged_Subject = "Trade changed on job {0}: {1}";
        /// <summary>{0} job header, {1} name, {2} old trade, {3} new trade, {4} changed by.</summary>
        public const string EmailTradeChanged = "<p>Job: {0}<br>Employee: {1}<br>Trade changed from {2} to {3} by {4}.</p>";
    }
}
