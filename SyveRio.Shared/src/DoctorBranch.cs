/*
 * Links one doctor to one branch by id.
 */
namespace SyveRio.Shared
{
    public class DoctorBranch
    {
        public int DoctorId { get; set; }
        public int BranchId { get; set; }
    }
}
