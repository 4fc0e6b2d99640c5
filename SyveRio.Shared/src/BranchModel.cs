using System;
using SyveRio.Resources;

namespace SyveRio.Shared
{
    /// <summary>
    /// A branch built from its id: 11 and 12 are the two hospitals; any other id is the virtual
    /// consultation, which has no address or location. Location is latitude, then longitude.
    /// </summary>
    public class BranchModel
    {
        public BranchModel(int branchId)
        {
            Id = branchId;
            if (branchId == 11)
            {
                Title = Display.SELLEZOKingFahad;
                Address = Display.ContectTelphone;
                Location = new Tuple<double, double>(24.6804176, 46.6874501);
            }
            else if (branchId == 12)
            {
                Title = Display.SELLEZOKingAbdullah;
                Address = Display.ContectTelphoneAbudall;
                Location = new Tuple<double, double>(24.7715623, 46.7689316);
            }
            else
            {
                Title = Display.VirtualConsulltation;
            }
        }

        public int Id { get; set; }
        public string Title { get; set; }
        public string Address { get; set; }
        public Tuple<double, double> Location { get; set; }
    }
}
