/*
 * Links an employee to a job with a shift, trade, per diem and cost code. It exposes per diem both
 * as text and as a bool, using YesNoConverter to go between the two.
 */
using PrinoZa.Shared.Utils;
using System;
using System.ComponentModel.DataAnnotations;

namespace PrinoZa.Shared.Models
{
    public class JobAssignment
    {
        public int EmployeeID { get; set; }
        public int JobNumber { get; set; }
        public string JobTitle { get; set; }
        public string FieldSuper { get; set; }
        /// <summary>
        /// Each new instance gets its own fresh Guid unless a value is assigned later.
        /// </summary>
        public Guid Guid { get; set; } = Guid.NewGuid();
        /// <summary>
        /// Computed on each read. For example, job 1042 titled Boiler gives "1042 - Boiler".
        /// </summary>
        public string JobHeader => JobNumber + " - " + JobTitle;
        public Shifts SelectedShift { get; set; }
        public string TSShift { get; set; }
        public string TSTrade { get; set; }
        public string TSPerDiem { get; set; }
        /// <summary>
        /// Reads and writes TSPerDiem, so the text and the bool always reflect one stored value.
        /// </summary>
        public bool TsPerDiemBool
        {
            get
            {
                return YesNoConverter.ToBool(TSPerDiem);
            }
            set
            {
                TSPerDiem = YesNoConverter.ToString(value);
            }
        }
        public float CostCode { get; set; }
        public DateTime? UnassignedDate { get; set; }
    }

}
