/*
 * Loads one family member's vital signs into a bindable collection when the view model is built.
 * The constructor posts the fetch to the main thread, awaits the monitor service, and replaces
 * VitalSigns only on a non-null result.
 */
using System;
using System.Linq;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Controls;
using System.Collections.ObjectModel;
using SyveRio.Services.MonitorVitalSignsService;
using SyveRio.Shared;

namespace SyveRio.ViewModels
{
	public class MoniterVitalSignsViewModel : BaseViewModel
	{
		private ObservableCollection<PatientMonitorVitalsModel> vitalSigns;

		public ObservableCollection<PatientMonitorVitalsModel> VitalSigns
		{
			get { return vitalSigns; }
			set
			{
				SetProperty(ref vitalSigns, value);
			}
		}
		/// <summary>
		/// Field initializers run before the constructor body, so the service is already resolved
		/// when the posted work uses it.
		/// </summary>
		readonly IMonitorVitalSignsService monitorVitalSigns = DependencyService.Get<IMonitorVitalSignsService>();
		public MoniterVitalSignsViewModel()
		{
			// The work is posted, not awaited, so the constructor returns with VitalSigns still
			// null.
			MainThread.BeginInvokeOnMainThread(async () =>
			{
				try
				{
						// Prefers the member marked main, falling back to the first member; an
						// empty family list leaves patient null and the catch swallows it.
						var patient = (from p in Helpers.Settings.FamilyList where (p.IsMain == true) select p).FirstOrDefault();
					if (patient == null)
					{
						patient = (from p in Helpers.Settings.FamilyList select p).FirstOrDefault();
					}
					var result = await monitorVitalSigns.ReadVitalSignsValue(patient.PatientId);

					if (result != null)
					{
						// A new collection is assigned rather than filled in place, so bindings
						// pick up the change through the setter.
						VitalSigns = new ObservableCollection<PatientMonitorVitalsModel>(result);
					}
				}
				catch (Exception)
				{
				}
			});
		}
	}
}
