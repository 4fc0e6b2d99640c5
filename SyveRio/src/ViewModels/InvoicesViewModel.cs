/*
 * Loads invoices for the family members in Settings.FamilyList and shows either the list or an
 * empty view. OnAppearingCommand keeps the full result in familyInvoices and binds a copy to
 * Invoices. FilterCommand narrows familyInvoices, so it has something to work on only after a load
 * has succeeded. InvoicePDFCommand asks the service for an invoice's PDF address and opens it in
 * the external browser. It uses IsBusy to ignore repeat taps while a request is running. Load
 * failures are reported as toasts.
 */
using SyveRio.Helpers;
using SyveRio.ViewModels;
using SyveRio.Models;
using SyveRio.Shared;
using SyveRio.Views;
using SyveRio.Views.Dialogs;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net.Http;
using System.Windows.Input;
using SyveRio.Services.InvoicesService;
using SyveRio.Services.RequestService;
using Microsoft.Maui.Controls;
using Microsoft.Maui.ApplicationModel.Communication;
using Microsoft.Maui.Storage;
using Microsoft.Maui.ApplicationModel;

namespace SyveRio.ViewModels
{
    public class InvoicesViewModel : BaseViewModel
    {
        private ObservableCollection<InvoicesModel> invoices;
        private List<InvoicesModel> familyInvoices;
        /// <summary>
        /// Gets/sets string holding InvoicesNavUrl link.
        /// </summary>
        public string NavigationUrl {
            get => navigationUrl;
            set => SetProperty(ref navigationUrl, value);
        }


        /// <summary>
        /// Gets/sets list of InvoicesModel.
        /// </summary>
        public ObservableCollection<InvoicesModel> Invoices 
        {
            get => invoices;
            set => SetProperty(ref invoices, value);
        }

        private bool showEmptyView = false;

        public bool ShowEmptyView
        {
            get => showEmptyView;
            set => SetProperty(ref showEmptyView, value);
        }

        /// <summary>
        /// Instance of request service.
        /// </summary>
        private IRequestService requestService = DependencyService.Get<IRequestService>();

        private IInvoicesService invoicesService = DependencyService.Get<IInvoicesService>();

        /// <summary>
        /// Holds value for InvoicesNavUrl link.
        /// </summary>
        private string navigationUrl = "";

        public InvoicesViewModel() { }

        public ICommand OnAppearingCommand => new Command(async () =>
        {
            // The filter has one FilterModel per family member id. If FilterList is null, the ?.
            // chain makes filter null, and that null is passed to ReadInvoices as it is.
            var filter = Settings.FamilyList?.Select(x => new FilterModel { PatientId = x.Id })?.ToList();
            try
            {
                var results = await invoicesService.ReadInvoices(filter);
                // A null result returns early and leaves Invoices, familyInvoices and
                // ShowEmptyView unchanged.
                if (results == null) return;
                // Only a List<InvoicesModel> is used. A result of any other type is ignored in the
                // same way as null.
                if (results is List<InvoicesModel> invoices)
                {
                    // familyInvoices keeps the unfiltered set that FilterCommand narrows later.
                    // Invoices is the bound collection that each filter replaces.
                    familyInvoices = invoices;
                    Invoices = new ObservableCollection<InvoicesModel>(invoices);
                    // ShowEmptyView is set only here, from the full load. FilterCommand does not
                    // update it, so a filter that matches nothing shows an empty list without the
                    // empty view.
                    if (Invoices == null || Invoices.Count == 0)
                    {
                        ShowEmptyView = true;
                    }
                    else
                    {
                        ShowEmptyView = false;
                    }
                }

            }
            catch (HttpNotFoundException)
            {
                // HttpNotFoundException gets a fixed localized message. Any other exception shows
                // its own Message for the same duration.
                AiForms.Dialogs.Toast.Instance.Show<ToastPage>(new { Message = $"{(Settings.IsArabic ? $"حدث خطأ ما، يرجى المحاولة لاحقًا وسنعمل على إصلاحه في أسرع وقت ممكن." : $"Something went wrong, please try later so we will fix it as soon as possible.")}", Duration = 20500 });
            }
            catch (Exception ex)
            {
                AiForms.Dialogs.Toast.Instance.Show<ToastPage>(new { Message = ex.Message, Duration = 20500 });
            }
        });

        /// <summary>
        /// Async command to get all invoices for a family member.
        /// </summary>
        public ICommand FilterCommand => new Command(async (args) =>
        {
            try
            {
                // Matching is by patient name, not by id, and IsSelected is not consulted. For
                // example, a list holding patients named A and B keeps only the invoices whose
                // PatientName is A or B. If no load has set familyInvoices yet, Where throws on
                // the null source, and the catch leaves Invoices as it was.
                if (args is List<PatientDisplayModel> patients)
                {
                    Invoices = new ObservableCollection<InvoicesModel>(familyInvoices.Where(x =>
                   patients.Select(y => y.Name).Contains(x.PatientName)));
                }
            }
            catch
            {

            }
        });
        public ICommand InvoicePDFCommand => new Command(async (args) =>
        {
            // The IsBusy guard makes a second tap return at once while a PDF request is in flight.
            // The finally block clears IsBusy on every path, including the early return for a null
            // URL.
            if (IsBusy) return;
            IsBusy = true;
            try
            {
                if (args is InvoicesModel invoice)
                {
                    var pdfurl = await invoicesService.GetSimplifiedInvoicePDF(invoice.InvoiceId);
                    if(pdfurl == null) return;
                    try
                    {
                        // The PDF opens in the system browser, outside the app. Apart from
                        // HttpNotFoundException, a failure here returns with no message.
                        await Browser.Default.OpenAsync(pdfurl, BrowserLaunchMode.External);
                    }
                    catch (HttpNotFoundException)
                    {
                        AiForms.Dialogs.Toast.Instance.Show<ToastPage>(new { Message = $"{(Settings.IsArabic ? $"حدث خطأ ما، يرجى المحاولة لاحقًا وسنعمل على إصلاحه في أسرع وقت ممكن." : $"Something went wrong, please try later so we will fix it as soon as possible.")}", Duration = 20500 });
                    }
                    catch (Exception ex)
                    {
                        return;
                    }
                }
            }
            catch(Exception)
            {

            }
            finally
            {
                IsBusy = false;
            }

      
        });
    }
}
