/*
 * Visits and their details are keyed by a string visit id plus a VisitType, and lab results by a
 * patient filter list. ReadVisitDetails returns only a bool, while ReadVisionDetails returns a
 * string.
 */
using SyveRio.Shared;

namespace SyveRio.Services.VisitService
{
    public interface IVisitService
    {
        Task<IEnumerable<BaseModel>> ReadVisits(VisitType type, List<FilterModel> patients, string visitId);
        Task<bool> ReadVisitDetails(string visitId, VisitType type, int? dataType);
        Task<IEnumerable<BaseModel>> ReadLabResults(List<FilterModel> patients);
        Task<string> ReadVisionDetails(string visitId, VisitType type);
    }
}
