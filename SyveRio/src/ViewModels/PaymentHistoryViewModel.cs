/*
 * Loads the user's payment transaction history once, when the view model is built, and exposes it
 * with an empty-state flag. LoadData sets IsBusy on the main thread, fetches on a background task,
 * replaces PaymentHistory with a new collection and sets ShowEmptyView from its count. Failures
 * show an error toast, and the task's finally clears IsBusy whichever way the fetch ends.
 */
using Microsoft.Extensions.DependencyInjection;
using SyveRio.Messages;
using SyveRio.Services.PaymentService;
using SyveRio.Shared;
using SyveRio.Views.Contents;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using static Microsoft.Maui.ApplicationModel.Permissions;

namespace SyveRio.ViewModels
{
    public class PaymentHistoryViewModel : BaseViewModel
    {
        bool showEmptyView = false;
        bool isVisible = false;
        ObservableCollection<PaymentHistoryModel> paymentHistory;
        public ObservableCollection<PaymentHistoryModel> PaymentHistory
        {
            get { return paymentHistory; }
            set { SetProperty(ref paymentHistory, value); }
        }
        PaymentAPIService paymentService = new();
        public PaymentHistoryViewModel()
        {
            try
            {
                // LoadData returns as soon as the task is started, so this catch sees only
                // failures in scheduling it, not failures of the fetch.
                LoadData();
            }
            catch
            {

            }
        }
        private void LoadData()
        {
            Device.BeginInvokeOnMainThread(() => IsBusy = true);
            System.Threading.Tasks.Task.Run(async () =>
            {
                try
                {
                    var r = await paymentService.ReadTransactionsHistory();
                    // A result that is not a PaymentHistoryModel sequence changes neither
                    // PaymentHistory nor ShowEmptyView, so the empty view stays hidden.
                    if (r is IEnumerable<PaymentHistoryModel> c)
                    {
                        PaymentHistory = new System.Collections.ObjectModel.ObservableCollection<PaymentHistoryModel>(c);
                        // A collection was just assigned, so only its count decides here: an empty
                        // result sets ShowEmptyView, and any entries clear it.
                        if (PaymentHistory == null || PaymentHistory.Count == 0)
                        {
                            ShowEmptyView = true;
                        }
                        else
                        {
                            ShowEmptyView = false;
                        }
                        // The finally below queues the same reset again, so IsBusy is cleared on
                        // the main thread whether or not this branch runs.
                        Device.BeginInvokeOnMainThread(() =>
                        {
                            IsBusy = false;
                        });
                    }
                }
                catch (Exception)
                {
                    // The toast is marshalled to the main thread because this code runs on the
                    // background task.
                    Device.BeginInvokeOnMainThread(() => AiForms.Dialogs.Toast.Instance.Show<Views.Dialogs.ToastPage>(new { Message = Helpers.Settings.IsArabic ? "حدث خطأ ما، يرجى المحاولة لاحقًا وسنعمل على إصلاحه في أسرع وقت ممكن." : "Something went wrong, please try later so we will fix it as soon as possible.", Duration = 20500 }));
                }
                finally
                {
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        IsBusy = false;
                    });
                }
            });
        }
        public bool ShowEmptyView
        {
            get { return showEmptyView; }
            set { SetProperty(ref showEmptyView, value); }
        }
        public bool IsVisible
        {
            get { return isVisible; }
            set { SetProperty(ref isVisible, value); }
        }
    }
}
