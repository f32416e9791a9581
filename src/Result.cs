/*
 * One assessment or module result row from the sync table, ordered by ResultDefaultComparer and
 * shown through ResultDisplay.
 */
using System;

namespace FENTARO.StudentApp
{
    public class Result : BaseModel
    {
        public string Qualification { get; set; }
        public string ModuleCode { get; set; }
        public string AssessmentCode { get; set; }
        public int? Year { get; set; }
        public decimal? Score { get; set; }
        public decimal? ModuleFinalMark { get; set; }
        public int Access { get; set; }
        public DateTime? ReadDate { get; set; }
    }
}
