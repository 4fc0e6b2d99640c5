/*
 * Describes a doctor's schedule: each DoctorScheduleModel is one date with a list of detail
 * entries, and each detail gives a branch and a from and to time.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using SyveRio.Shared;

namespace SyveRio.Models
{
    /// <summary>
    /// Its properties are plain auto-properties, so assigning them raises no PropertyChanged event.
    /// </summary>
    public class DoctorScheduleDetailModel : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        public BranchModel Branch { get; set; } 
        public DateTime ScheduleFrom { get; set; }
        public DateTime ScheduleTo { get; set; }
     

        private void OnPropertyChanged(string name)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }
    }
    public class DoctorScheduleModel : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        public DateTime ScheduleDate { get; set; }
        public List<DoctorScheduleDetailModel> SchedulesList { get; set; }

        private void OnPropertyChanged(string name)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }
    }
}
