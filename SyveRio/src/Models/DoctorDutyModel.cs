/*
 * Holds one duty text for a doctor; Duty is a plain auto-property, so changing it raises no
 * PropertyChanged event.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using SyveRio.Shared;

namespace SyveRio.Models
{
    public class DoctorDutyModel : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        public string Duty { get; set; }
     

        private void OnPropertyChanged(string name)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }
    }
}
