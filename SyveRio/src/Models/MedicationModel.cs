/*
 * Extends the shared medication model with a doctor image address for display.
 */
using SyveRio.Controls;
using SyveRio.Shared;
using SyveRio.Helpers;
using System.ComponentModel;

namespace SyveRio.Models
{
    public class MedicationModel: Shared.MedicationModel, INotifyPropertyChanged
    {
        /// <summary>
        /// Uses ImageURL when it is non-null; otherwise builds the images base URL plus
        /// /Documents/Doctors/, the DoctorGender value and .jpg.
        /// </summary>
        public string DoctorImageUrl
        {
            get
            {
                if (ImageURL != null)
                {
                     return ImageURL;
                }
                else 
                {
                    return Settings.ImagesBaseUrl + "/Documents/Doctors/" + DoctorGender + ".jpg";
                }               
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
        private void OnPropertyChanged(string name)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }
    }
     
}
