/*
 * Lists sick leave for FilterModel patients. UploadSickLeave takes one sick-leave id and returns a
 * SickLeaveResponseModel.
 */
using SyveRio.Models;
using SyveRio.Shared;

namespace SyveRio.Services.SickLeaveService
{
    public interface ISickLeaveService
    {
        Task<IEnumerable<BaseModel>> ReadSickLeave(List<FilterModel> patients);

        Task<SickLeaveResponseModel> UploadSickLeave(int sickleavId);

    }
}
