/*
 * Searches medications by the keyword bound to SearchKeyWord and exposes the grouped results.
 * SearchCommand calls search with a count of 100, which runs the service call on a background task
 * and sets IsBusy through the main thread. Medications is replaced only when the result is a List
 * of PharmacyGroupModel, and any failure shows an error toast. Nothing is loaded at construction,
 * so Medications stays null until the first search.
 */
using AiForms.Dialogs;
using Microsoft.Extensions.DependencyInjection;
using SyveRio.Helpers;
using SyveRio.Models;
using SyveRio.Resources;
using SyveRio.Services.PharmacyService;
using SyveRio.Shared;
using SyveRio.Views;
using SyveRio.Views.Dialogs;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows.Input;

namespace SyveRio.ViewModels
{
    public class PharmacyViewModel : BaseViewModel
    {
        ObservableCollection<PharmacyGroupModel> medications;
        string searchKeyWord;
        PharmacyService pharmacyService = new();
        public PharmacyViewModel()
        {

        }
        public ObservableCollection<PharmacyGroupModel> Medications
        {
            get { return medications; }
            set { SetProperty(ref medications, value); }
        }
        public string SearchKeyWord
        {
            get { return searchKeyWord; }
            set { SetProperty(ref searchKeyWord, value); }
        }
        public ICommand SearchCommand
        {
            get
            {
                return new Command(async () =>
                {
                    try
                    {
                        // search starts a task and returns at once, so this catch does not see
                        // service failures; those are handled inside search.
                        search(100);
                    }
                    catch
                    {
                    }
                });
            }
        }
        /// <summary>
        /// count is passed to Search together with the current keyword; the command always passes
        /// 100.
        /// </summary>
        private void search(int count)
        {
            Task.Run(async () =>
            {
                try
                {
                    // IsBusy is set through a queued main-thread call, so it may take effect after
                    // the service call has already started.
                    Device.BeginInvokeOnMainThread(() => IsBusy = true);
                    var r = await pharmacyService.Search(SearchKeyWord, count);
                    // Any other result type, null included, keeps the previous results on screen.
                    if (r is List<PharmacyGroupModel> c)
                    {
                        Medications = new ObservableCollection<PharmacyGroupModel>(c);
                    }
                }
                catch (HttpNotFoundException ex)
                {
                    // Both catches show the same 20.5 second toast, called directly from the
                    // background task rather than through the main thread.
                    Toast.Instance.Show<ToastPage>(new
                    {
                        Message = Settings.IsArabic ? "حدث خطأ ما، يرجى المحاولة لاحقًا وسنعمل على إصلاحه في أسرع وقت ممكن." : "Something went wrong, please try later so we will fix it as soon as possible.",
                        Duration = 20500
                    });
                }
                catch (Exception ex)
                {
                    Toast.Instance.Show<ToastPage>(new
                    {
                        Message = Settings.IsArabic ? "حدث خطأ ما، يرجى المحاولة لاحقًا وسنعمل على إصلاحه في أسرع وقت ممكن." : "Something went wrong, please try later so we will fix it as soon as possible.",
                        Duration = 20500
                    });
                }
                finally
                {
                    // Clears IsBusy after a success, a non-list result or an error alike.
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        IsBusy = false;
                    });
                }
            }
            );
        }

    }
}
