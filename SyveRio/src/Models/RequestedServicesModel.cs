/*
 * Extends the shared requested-service model and groups such services under a labelled heading for
 * grouped lists.
 */
using System.Collections.ObjectModel;
using SyveRio.Shared;

namespace SyveRio.Models
{
    public class RequestedServicesModel: Shared.RequestedServicesModel
    {        
        public RequestedServicesModel()
        {
           
        }

    }
    public class RequestedServicesGroup : ObservableCollection<RequestedServicesModel>
    {
        public string Group { get; set; }
        public string GroupDisplay { get; set; }
        /// <summary>
        /// Enabled and Message are stored as given; nothing here checks or derives them.
        /// </summary>
        public bool Enabled { get; set; }
        public string Message { get; set; }

        public ObservableCollection<RequestedServicesModel> RequestedServices { get; set; }

        /// <summary>
        /// The base constructor is not given the list, so the group itself starts empty and its
        /// services can be reached only through RequestedServices.
        /// </summary>
        public RequestedServicesGroup(string group, string display, bool enabled, string message, ObservableCollection<RequestedServicesModel> requestedServices)           
        {
            Group = group;
            GroupDisplay = display;
            RequestedServices = requestedServices;
            Enabled = enabled;
            Message = message;
        }
    }
}
