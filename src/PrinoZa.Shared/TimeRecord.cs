/*
 * Holds one time entry for an employee number on a job and date. It carries straight, over, double
 * and vacation hours, trade, cost code, notes, per diem, and the lock and adjustment flags.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace PrinoZa.Shared.Models
{
    public class TimeRecord
    {
        public int IDTIME { get; set; }

        [Required(ErrorMessage = "You must select a job.")]
        public int JobNumber { get; set; }
        public int Number { get; set; }

        [Required(ErrorMessage = "You must select a date.")]
        [DataType(DataType.Date)]
        public DateTime Date { get; set; }
        public float CostCode { get; set; }
        public string Notes { get; set; }
        public double STRAIGHTTIME { get; set; }
        public double OVERTIME { get; set; }
        public double DOUBLETIME { get; set; }
        public double VACATIONTIME { get; set; }
        public string Trade { get; set; }
        public string TICONO { get; set; }
        public bool Locked { get; set; }
        public string TIMEDWNO { get; set; }
        /// <summary>
        /// PERDIEM is text and PerDiemBool is a separate bool, with no conversion between them
        /// here. JobAssignment, by contrast, links its pair through YesNoConverter.
        /// </summary>
        public string PERDIEM { get; set; }
        public bool TEMPEMPCOST { get; set; }
        public string EngUnit { get; set; }
        /// <summary>
        /// WarrOrigJN and EngTask are nullable, so a record may leave them empty.
        /// </summary>
        public int? WarrOrigJN { get; set; }
        public int? EngTask { get; set; }
        public bool Adjustment { get; set; }
        public double TotWorkTime { get; set; }
        public string EngTaskText { get; set; }
        public bool PerDiemBool { get; set; }
        public double TotHrs { get; set; }
        public double todayTime { get; set; }
    }
}
