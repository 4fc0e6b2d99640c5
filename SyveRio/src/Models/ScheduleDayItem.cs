/*
 * Models a bookable schedule: a ScheduleDayItem has a date, a title and an observable collection
 * of time slots. Each ScheduleSlotItem setter returns early when the value is unchanged. Otherwise
 * it stores the value and raises PropertyChanged with the property name, so bound views refresh
 * only on real changes. DoctorId is a plain auto-property and raises nothing.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using SyveRio.Shared;

namespace SyveRio.Models
{
    public class ScheduleDayItem
    {
        public DateTime Date { get; set; }
        public string Title { get; set; }
        public ObservableCollection<ScheduleSlotItem> ScheduleSlots { get; set; }
    }

    public class ScheduleSlotItem : INotifyPropertyChanged
    {
        int id;
        public int Id
        {
            get { return id; }
            set
            {
                if (id == value)
                    return;
                id = value;
                OnPropertyChanged("Id");
            }
        }

        DateTime date;
        public DateTime Date
        {
            get { return date; }
            set
            {
                if (date == value)
                    return;
                date = value;
                OnPropertyChanged("Date");
            }
        }


        double time;
        public double Time
        {
            get { return time; }
            set
            {
                // Compares doubles exactly, so 9.5 and 9.5000001 count as different and raise
                // Time.
                if (time == value)
                    return;
                time = value;
                OnPropertyChanged("Time");
            }
        }

        public int DoctorId { get; set; }

        string fromTime;
        public string FromTime
        {
            get { return fromTime; }
            set
            {
                // String comparison is by value, so assigning an equal string raises nothing.
                if (fromTime == value)
                    return;
                fromTime = value;
                OnPropertyChanged("FromTime");
            }
        }


        /// <summary>
        /// Selected notifies like the other fields, so toggling it from one view updates any other
        /// binding on it.
        /// </summary>
        bool selected;
        public bool Selected
        {
            get { return selected; }
            set
            {
                if (selected == value)
                    return;
                selected = value;
                OnPropertyChanged("Selected");
            }
        }

        int duration;
        public int Duration
        {
            get { return duration; }
            set
            {
                if (duration == value)
                    return;
                duration = value;
                OnPropertyChanged("Duration");
            }
        }

        int branchId;
        public int BranchId
        {
            get { return branchId; }
            set
            {
                if (branchId == value)
                    return;
                branchId = value;
                OnPropertyChanged("BranchId");
            }
        }


        /// <summary>
        /// Builds a new BranchModel from BranchId on every read. Changing BranchId raises only
        /// BranchId, not Branch, so a binding on Branch keeps its old object until it reads again.
        /// </summary>
        public BranchModel Branch => new BranchModel(BranchId);

        public event PropertyChangedEventHandler PropertyChanged;
        void OnPropertyChanged(string name)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }
    }
}
