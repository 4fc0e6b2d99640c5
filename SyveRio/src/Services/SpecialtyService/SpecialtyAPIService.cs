/*
 * Loads the specialty list once and keeps it in Settings.Specialties, which acts as a cache shared
 * with later calls. Each call then filters that cached list by branch or returns all of it.
 */
using SyveRio.Helpers;
using SyveRio.Models;
using SyveRio.Services.RequestService;
using SyveRio.Shared;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace SyveRio.Services.SpecialtyService
{
    public class SpecialtyAPIService : ISpecialtyService
    {
        IRequestService requestService = DependencyService.Get<IRequestService>();

        public async Task<IEnumerable<BaseModel>> ReadSpecialties(int? branchId)
        {
            if (Settings.Specialties == null)
            {
                // This request sends no body and an empty token, and the language goes in the
                // query.
                var result = await requestService.PostAsync<IEnumerable<Shared.SpecialtyModel>>($"{Settings.BaseUrl}/api/Specialty/read?language={Settings.Language}", null, "");

                var specialties = result as IList<Shared.SpecialtyModel>;

                if (specialties != null)
                {
                    // Each item is copied into a new SpecialtyModel before the list is stored in
                    // Settings.
                    Settings.Specialties = specialties.Select(x => new Shared.SpecialtyModel
                    {
                        Id = x.Id,
                        Name = x.Name,
                        Branch = x.Branch,
                        Locations = x.Locations
                    }).ToList();


                }

            }

            // With a branch id, only specialties whose Branch collection contains it are kept. For
            // example, branchId 3 keeps an item whose Branch is {1, 3}. Without a branch id, the
            // whole cached list comes back as a new list.
            if (branchId != null)
                return Settings.Specialties.Where(x => x.Branch.Contains(branchId.Value)).ToList();

            return Settings.Specialties.ToList();
        }


    }
}
