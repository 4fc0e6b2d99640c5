/*
 * Collects a home visit request and posts it. Construction builds three required-field
 * validatables, prefills the mobile number for signed-in users, and starts a background fetch that
 * fills VisitTypes. SubmitChangesCommand raises IsBusy, runs Validate over all three fields, and
 * builds a HomeVisitModel from their values for homeVisitService. Success refreshes pages and
 * shows a confirmation toast, while a false result or an error shows an error toast; the finally
 * block clears IsBusy on every path. Call opens the phone dialer, and CancelChangesCommand goes
 * back to a new HomePage.
 */
using SyveRio.Helpers;
using SyveRio.Services.HomeVisitService;
using SyveRio.Shared;
using System.Collections.ObjectModel;
using System.Windows.Input;
using Plugin.ValidationRules;
using Plugin.ValidationRules.Extensions;
using AiForms.Dialogs;
using SyveRio.Resources;
using SyveRio.Views.Contents;
using SyveRio.Views;
using SyveRio.Views.Dialogs;
using Settings = SyveRio.Helpers.Settings;

namespace SyveRio.ViewModels
{
    /// <summary>
    /// Form for a home visit request: visit type, mobile number and message, all required.
    /// </summary>
    public class HomeHealthCareViewModel : BaseViewModel
    {
        private HomeVisitAPIService homeVisitService = new HomeVisitAPIService();

        /// <summary>
        /// Private setters mean only this class replaces these objects, which the constructor does
        /// twice: first with plain instances, then in AddValidations.
        /// </summary>
        public Validatable<LookupModel> VisitType { get; private set; }
        public Validatable<string> MobileNumber { get; private set; }
        public Validatable<string> Message { get; private set; }
        public ObservableCollection<LookupModel> VisitTypes { get => visitTypes; set => SetProperty(ref visitTypes, value); }
        public HomeHealthCareViewModel()
        {
            try
            {
                MobileNumber = new Validatable<string>();
                VisitType = new Validatable<LookupModel>();
                Message = new Validatable<string>();
                // The validatables created above are replaced here with the rule-bearing ones, so
                // only these carry the checks.
                AddValidations();
                // This must come after AddValidations, so the prefilled value lands on the
                // rule-bearing instance rather than on one that is thrown away.
                if (Settings.IsLoggedIn)
                {
                    // Prefills the number for signed-in users; it can still be edited.
                    MobileNumber.Value = Settings.Mobile;
                }
                LoadVisitTypes();
            }
            catch (Exception ex)
            {

            }
        }
        /// <summary>
        /// Each helper returns whether its field passes its required rule; Validate calls all three
        /// and combines the results.
        /// </summary>
        private bool ValidateVisitTypeCommand()
        {
            return VisitType.Validate();
        }
        private bool ValidateMobileCommand()
        {
            return MobileNumber.Validate();
        }
        private bool ValidateMessageCommand()
        {
            return Message.Validate();
        }
        private void AddValidations()
        {
            // Each message fills Errors.RequiredField with the field's display name, so all three
            // errors share one format.
            VisitType = Validator.Build<LookupModel>().IsRequired(string.Format(Errors.RequiredField, Display.VisitPurpose));
            MobileNumber = Validator.Build<string>().IsRequired(string.Format(Errors.RequiredField, Display.Mobile));
            Message = Validator.Build<string>().IsRequired(string.Format(Errors.RequiredField, Display.Message));
        }
        private void LoadVisitTypes()
        {
            try
            {
                // The visit types load in the background, so the page opens at once and the
                // picker fills when they arrive.
                Task.Run(async () =>
                {
                    try
                    {
                        IEnumerable<LookupModel> value = await homeVisitService.ReadTypes();
                        // A null result leaves VisitTypes as it was, so the picker may stay empty
                        // with no toast.
                        if (value != null)
                        {
                            VisitTypes = new ObservableCollection<LookupModel>(value);
                        }
                    }
                    catch (HttpNotFoundException)
                    {
                        // Toasts here are marshalled to the main thread because this code runs
                        // inside Task.Run.
                        Device.BeginInvokeOnMainThread(() => Toast.Instance.Show<ToastPage>(new { Message = Settings.IsArabic ? "حدث خطأ ما، يرجى المحاولة لاحقًا وسنعمل على إصلاحه في أسرع وقت ممكن." : "Something went wrong, please try later so we will fix it as soon as possible.", Duration = 20500 }));
                    }
                    catch (Exception ex)
                    {
                        Device.BeginInvokeOnMainThread(() => Toast.Instance.Show<ToastPage>(new { Message = ex.Message, Duration = 20500 }));
                    }
                });
            }
            catch
            {

            }
        }
        public ICommand SubmitChangesCommand => new Command(async () =>
        {
            try
            {
                // IsBusy goes through the main thread because bound properties drive the UI.
                Device.BeginInvokeOnMainThread(() => IsBusy = true);

                if (!Validate())
                {
                    Device.BeginInvokeOnMainThread(() => IsBusy = false);
                    return;
                }
                // Validate has run the required-field check on VisitType, so Value is non-null
                // here.
                SyveRio.Shared.HomeVisitModel model = new()
                {
                    Type = VisitType.Value.Id,
                    MobileNo = MobileNumber.Value,
                    Message = Message.Value,
                };
                // A false result is not an exception, so it takes the else branch and shows
                // HomeVisitError.
                if (await homeVisitService.AddHomeVisitRequest(model))
                {
                    // The form fields keep their values after success; only the other pages are
                    // refreshed.
                    navigationService.RefreshPages();
                    Toast.Instance.Show<ToastPage>(new { Message = Display.HomeVisitMessage, Duration = 1500 });
                }
                else
                {
                    Toast.Instance.Show<ToastPage>(new { Message = Errors.HomeVisitError, Duration = 1500 });
                }
            }
            catch (HttpNotFoundException)
            {
                Toast.Instance.Show<ToastPage>(new { Message = Settings.IsArabic ? "حدث خطأ ما، يرجى المحاولة لاحقًا وسنعمل على إصلاحه في أسرع وقت ممكن." : "Something went wrong, please try later so we will fix it as soon as possible.", Duration = 20500 });
            }
            catch (Exception ex)
            {
                // Any other exception shows the same HomeVisitError as a false result, and its
                // message is discarded.
                Toast.Instance.Show<ToastPage>(new { Message = Errors.HomeVisitError, Duration = 1500 });
            }
            finally
            {
                Device.BeginInvokeOnMainThread(() => IsBusy = false);
            }
        });
        /// <summary>
        /// The command parameter is turned into the number with ToString, so a null parameter
        /// throws and reaches the alert below.
        /// </summary>
        public ICommand Call => new Command(async (args) =>
        {
            try
            {
                // Any failure to open the dialer is caught and shown in an alert rather than a
                // toast.
                PhoneDialer.Open(args.ToString());
            }
            catch (Exception ex)
            {
                await Shell.Current.DisplayAlert("Error", ex.Message, "Cancel");
            }
        });
        public ICommand CancelChangesCommand => new Command(() =>
        {
            try
            {
                // Navigates to a fresh HomePage instance and does not check for unsaved input.
                navigationService.GoTo(new HomePage());
            }
            catch
            {

            }
        });
        /// <summary>
        /// Each field is validated on its own line, not in one &amp;&amp; chain, so every field
        /// shows its error and not just the first failing one.
        /// </summary>
        public bool Validate()
        {
            try
            {
                var mobileValidation = ValidateMobileCommand();
                var messageValidation = ValidateMessageCommand();
                var visitTypeValidation = ValidateVisitTypeCommand();
                return mobileValidation && messageValidation && visitTypeValidation;
            }
            catch
            {
                // Any exception during validation counts as invalid, so submit stops at its early
                // return.
                return false;
            }
        }
        private ObservableCollection<LookupModel> visitTypes;
    }
}
