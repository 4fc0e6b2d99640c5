/*
 * Natures are read per group id and types per nature id. Request submits a ContactUsModel and
 * returns a bool.
 */
using SyveRio.Shared;

namespace SyveRio.Services.ContatcUsService
{
    public interface IContactUsService
    {
        Task<IList<RequestTypeModel>> ReadRequsetTypes(int requestNatureId);
        Task<IEnumerable<RequestNatureModel>> ReadRequestNatures(int groupId);
        Task<bool> Request(ContactUsModel model);
    }
}
