namespace PrinoZa.Shared.Models
{
    public class CostCode
    {
        public float Code { get; set; }
        public string TextField { get; set; }
    }

    public class DropdownModel<T>
    {
        public T Value { get; set; }
        public string Text { get; set; }
    }

    /// <summary>
    /// Every shift, in the enum's order.
    /// </summary>
    public static class Shift
    {
        public static IEnumerable<Shifts> AllShifts => Enum.GetValues<Shifts>();
    }

    /// <summary>
    /// One budget row of a job: pkID 0 holds the job's totals, the other rows one change order each.
    /// </summary>
    public class FieldBudgetModel
    {
        public int pkID { get; set; }
        public int JobNumber { get; set; }
        public string ChangeOrder { get; set; }
        public string COTitle { get; set; }
        public double ABCR550557 { get; set; }
        public double ACRC550557 { get; set; }
        public double FIERC { get; set; }
        public double TotWorkTime { get; set; }
        public double Variance { get; set; }
    }

    /// <summary>
    /// One drawing of a job; DWStatus 0 New, 1 On Hold, 2 In Process, 3 Released, named in sDWStatus.
    /// </summary>
    public class DrawingListsModel
    {
        public int DWID { get; set; }
        public string DWNo { get; set; }
        public string EXTRAFIELD8 { get; set; }
        public string DWRev { get; set; }
        public DateTime? DWRevDate { get; set; }
        public string Engineer { get; set; }
        public string ExtraField5 { get; set; }
        public string CONO { get; set; }
        public int DWStatus { get; set; }
        public string sDWStatus { get; set; }
    }

    public class DrawingStatuses
    {
        public int StatusValue { get; set; }
        public string StatusText { get; set; }
    }

    public class FieldReceivingModel : Shipping.ReceivedItem
    {
    }

    public class FieldReceivingTransaction : Shipping.ReceivingTransaction
    {
    }

    public class AutoRecipients
    {
    }

    public class AutoRecipientGroup
    {
    }
}
