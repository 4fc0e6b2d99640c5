/*
 * Loads the news list in the background when the view model is built and exposes it as a bindable
 * collection, and a command opens a selected item's ImageUrl in the browser. Loading errors show a
 * toast in Arabic or English on the main thread, and IsBusy is cleared whether loading succeeded
 * or failed.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows.Input;
using AiForms.Dialogs;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Controls;
using SyveRio.Helpers;
using SyveRio.Services.NewsService;
using SyveRio.Shared;

namespace SyveRio.ViewModels
{
    public class NewsDetailViewModel : BaseViewModel
    {
        private ObservableCollection<NewsModel> news;
        INewsService newsService = DependencyService.Get<INewsService>();
        public NewsDetailViewModel()
        {
            // The load runs on a thread-pool task, so the constructor returns before News is
            // filled, and News is null until then.
            Task.Run(async () => 
            {
                try
                {
                    var _news = await newsService.ReadNews();
                    // If ReadNews returns something that is not a sequence of NewsModel, News
                    // keeps its previous value.
                    if (_news is IEnumerable<NewsModel> _collection)
                    {
                        News = new ObservableCollection<NewsModel>(_collection);
                    }
                }
                catch (HttpNotFoundException)
                {
                    Device.BeginInvokeOnMainThread(() => Toast.Instance.Show<Views.Dialogs.ToastPage>(new { Message = Settings.IsArabic ? "حدث خطأ ما، يرجى المحاولة لاحقًا وسنعمل على إصلاحه في أسرع وقت ممكن." : "Something went wrong, please try later so we will fix it as soon as possible." }));
                }
                catch (Exception)
                {
                    Device.BeginInvokeOnMainThread(() => Toast.Instance.Show<Views.Dialogs.ToastPage>(new { Message = Settings.IsArabic ? "حدث خطأ ما، يرجى المحاولة لاحقًا وسنعمل على إصلاحه في أسرع وقت ممكن." : "Something went wrong, please try later so we will fix it as soon as possible." }));
                }
                finally
                {
                    // Runs after success or failure, so the busy flag is cleared either way, and
                    // it goes to the main thread like the toasts.
                    Device.BeginInvokeOnMainThread(() => IsBusy = false);
                }
            });
        }

        public ObservableCollection<NewsModel> News 
        { 
            get { return news; }
            set 
            {
                SetProperty(ref news, value);
            } 
        }

        /// <summary>
        /// Each read of this property builds a new Command. Arguments that are not a NewsModel are
        /// ignored, and any exception from opening the browser is caught with no message.
        /// </summary>
        public ICommand SelectNewsCommand => new Command(async args =>
        {
            try
            {
                NewsModel news = args as NewsModel;
                if (news != null)
                {
                    await Browser.OpenAsync(news.ImageUrl);
                }
            }
            catch
            {
            }
        });
    }
}
