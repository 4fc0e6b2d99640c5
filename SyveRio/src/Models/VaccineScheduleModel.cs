using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;
using SyveRio.Resources;
using SyveRio.Shared;

namespace SyveRio.Models
{
    /// <summary>
    /// A vaccination schedule with its vaccines; IsSelected marks the schedule shown.
    /// </summary>
    public class VaccineScheduleModel : BaseModel, INotifyPropertyChanged
    {
        bool isSelected;

        public int ScheduleId { get; set; }
        public string Schedule { get; set; }
        public List<VaccineDetailsModel> VaccineDetails { get; set; }

        public bool IsSelected
        {
            get => isSelected;
            set
            {
                isSelected = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(IsSelected)));
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
    }

    /// <summary>
    /// A vaccine of a schedule and the times it is given.
    /// </summary>
    public class VaccineDetailsModel
    {
        public int VaccineId { get; set; }
        public string Vaccine { get; set; }
        public bool Available { get; set; }
        public ObservableCollection<VaccineTimeModel> VaccineTimes { get; set; }

        public bool ShowVaccineTimes => VaccineTimes?.Count > 0;
    }

    /// <summary>
    /// A day and time window of a vaccine; DayId 1 is Sunday.
    /// </summary>
    public class VaccineTimeModel
    {
        public int DayId { get; set; }
        public DateTime? FromTime { get; set; }
        public DateTime? ToTime { get; set; }

        public string DayofWeek => (Display.Culture ?? CultureInfo.CurrentCulture).DateTimeFormat.GetDayName((DayOfWeek)((DayId + 6) % 7));
    }
}
