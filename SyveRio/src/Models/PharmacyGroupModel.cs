/*
 * Groups pharmacy entries under one medicine name for grouped lists and writes that name into each
 * entry's GroupValue.
 */
using System.Collections.ObjectModel;
using SyveRio.Shared;
namespace SyveRio.Models
{
    public class PharmacyGroupModel : ObservableCollection<PharmacyModel>
    {
        public string Medicine { get; set; }       
        public ObservableCollection<PharmacyModel> Medicines { get; set; }

        /// <summary>
        /// The base constructor copies the items, so the group and Medicines start with the same
        /// entries, but later changes to one collection do not show in the other. A null list
        /// throws.
        /// </summary>
        public PharmacyGroupModel(string medicine, ObservableCollection<PharmacyModel> medicines)
            : base(medicines)
        {
            Medicine = medicine;
            Medicines = medicines;

            foreach (PharmacyModel pharmacy in medicines)
            {
                pharmacy.GroupValue = Medicine;
            }
        }
    }
}
