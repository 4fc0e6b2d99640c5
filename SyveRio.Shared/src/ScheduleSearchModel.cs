/*
 * Search input for a doctor's schedules at a branch, from a start date, in a given language.
 */
using System;
namespace SyveRio.Shared
{
    public class ScheduleSearchModel
    {
        public LanguageType Language { get; set; }
        public int BranchId { get; set; }
        public int DoctorId { get; set; }
        public DateTime Start { get; set; }
    }
}
