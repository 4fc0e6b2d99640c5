/*
 * Supplies the contact-us form. Request natures and request types are each fetched once, kept in
 * Settings, and then filtered in memory by group or by nature id. A filled form is posted to the
 * server with the session token.
 */
using SyveRio.Helpers;
using SyveRio.Models;
using SyveRio.Services.RequestService;
using SyveRio.Shared;
using Microsoft.Maui.Controls;

namespace SyveRio.Services.ContatcUsService;

public class ContatcUsAPIService : IContactUsService
{
	IRequestService requestService = DependencyService.Get<IRequestService>();

	public async Task<IEnumerable<RequestNatureModel>> ReadRequestNatures(int groupId)
	{
		// The cache holds the natures of every group, so the first call for any group fills it for
		// all later calls, whatever group they ask for.
		if(Settings.ContactUsNatures == null)
		{
			var data = await requestService.PostAsync<IEnumerable<ContactUsNature>>(Settings.BaseUrl + "/api/contactUs/nature/read", null, "");

			Settings.ContactUsNatures = data.ToList();
        }
		// The display name is chosen on each call from the current language: English uses Name,
		// and any other language uses ArabicName. A language switch therefore needs no new fetch.
		return Settings.ContactUsNatures.Where(x => x.Group==groupId).Select(x => new RequestNatureModel { Id = x.Id, Name = Settings.Language == LanguageType.English ? x.Name : x.ArabicName });
	}

	public async Task<IList<RequestTypeModel>> ReadRequsetTypes(int requestNatureId)
	{
		if (Settings.ContactUsTypes == null)
		{
			var data = await requestService.PostAsync<IEnumerable<ContactUsType>>(Settings.BaseUrl + "/api/contactUs/type/read", null, "");

			Settings.ContactUsTypes = data.ToList();
		}
		return Settings.ContactUsTypes.Where(x => x.ContactUsNatureId == requestNatureId).Select(x => new RequestTypeModel { Id = x.Id, Name = Settings.Language == LanguageType.English ? x.Name : x.ArabicName }).ToList();
	}

	public async Task<bool> Request(ContactUsModel model)
	{
		return await requestService.PostAsync<ContactUsModel, bool>(Settings.BaseUrl + "/api/contactUs/add", model, Settings.Token);
	}
}
