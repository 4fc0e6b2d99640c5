/*
 * Extends the shared doctor model for display. It adds an expand flag, a fallback image address,
 * favorite and about-doctor properties that announce changes, and lists of duties and schedules.
 * It also implements the scroll-item interfaces, and the constructor creates a default
 * ScrollToConfiguration so Config is already set when a scroll request first reads it.
 */
using System;
using System.Collections.Generic;
using SyveRio.Controls;
using SyveRio.Shared;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using SyveRio.Helpers;

namespace SyveRio.Models
{
    public class DoctorModel : Shared.DoctorModel, INotifyPropertyChanged, IScrollItem, IConfigurableScrollItem
    {
        List<AboutDoctor> aboutDoctor;
        bool isExpanded;

        public DoctorModel()
        {
            Config = new ScrollToConfiguration();
        }
        public SpecialtyLocation SpecialtyLocation { get; set; } 
        public bool IsExpanded
        {
            get => isExpanded;
            set
            {
                isExpanded = value;
                OnPropertyChanged("IsExpanded");
            }
        }
        /// <summary>
        /// Returns ImageUrl when it is non-null, even if it is empty. Otherwise it builds the
        /// images base URL followed by /Documents/Doctors/, the DoctorGender value and .jpg.
        /// </summary>
        public string DoctorImageUrl
        {
            get
            {
                return ImageUrl == null ? Settings.ImagesBaseUrl + "/Documents/Doctors/" + DoctorGender + ".jpg" : ImageUrl;
            }
        }
        /// <summary>
        /// Hides the base IsFavorite. The setter writes the inherited isFavorite field and notifies
        /// only when the value differs from base.IsFavorite.
        /// </summary>
        public new bool IsFavorite
        {
            get  => base.IsFavorite;
            set
            {
                if (value != base.IsFavorite)
                {
                    SetProperty(ref isFavorite, value);
                }
            }
        }

       
        public List<AboutDoctor> AboutDoctor
        {
            get => aboutDoctor;
            // A different list raises AboutDoctor once from SetProperty and again on the next
            // line; assigning the same list still raises it once.
            set
            {
                if (value != aboutDoctor)
                {
                    SetProperty(ref aboutDoctor, value);
                }
                OnPropertyChanged("AboutDoctor");
            }
        }
        public List<DoctorDutyModel> Duties { get; set; }

        public List<DoctorScheduleModel> DoctorSchedules { get; set; }
    

        public ScrollToConfiguration Config { get; set; }

        protected bool SetProperty<T>(ref T backingStore, T value,
            [CallerMemberName] string propertyName = "",
            Action onChanged = null)
        {
            if (EqualityComparer<T>.Default.Equals(backingStore, value))
                return false;

            backingStore = value;
            onChanged?.Invoke();
            OnPropertyChanged(propertyName);
            return true;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged([CallerMemberName] string propertyName = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
