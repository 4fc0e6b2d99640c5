/*
 * Drives a contact form that submits a request of a chosen nature and type to the contact-us
 * service. The constructor builds validatable fields and attaches rules through AddValidations. It
 * then starts background tasks that copy family and mobile data from Settings and load the request
 * natures and the first nature's types. OnAppearingCommand waits for that load, then applies one
 * navigation message that can preselect and lock a nature and type and prefill the message.
 * SubmitCommand validates every field, posts a ContactUsModel, returns to the root page (and opens
 * the chat page when logged in), and reports the outcome in a toast.
 */
namespace SyveRio.ViewModels
{
    using CommunityToolkit.Mvvm.Messaging;
    using Microsoft.Maui.Controls;
    using Microsoft.Maui.Devices;
    using Microsoft.Maui.Graphics;
    using Plugin.ValidationRules;
    using Plugin.ValidationRules.Extensions;
    using Plugin.ValidationRules.Rules;
    using SyveRio.Helpers;
    using SyveRio.Messages;
    using SyveRio.Models;
    using SyveRio.Services.ContatcUsService;
    using SyveRio.Shared;
    using SyveRio.Validations;
    using SyveRio.Views;
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Threading.Tasks;
    using System.Windows.Input;
    using static Microsoft.Maui.ApplicationModel.Platform;
    using Resources;
    using SyveRio.Views.Dialogs;
    using AiForms.Dialogs;

    /// <summary>
    /// Contact Us For Online Appointment.
    /// </summary>
    public class ContactUsViewModel : BaseViewModel
    {
        #region Dependancy Injection
        /// <summary>
        /// Resolved from the MAUI DependencyService when the instance is created; every nature and
        /// type lookup and the final submit go through it.
        /// </summary>
        private readonly IContactUsService contactUsService = DependencyService.Get<IContactUsService>();

        #endregion

        #region Private Properties
        /// <summary>
        /// The chosen nature and type are wrapped in Validatable so the required rules from
        /// AddValidations can flag an empty choice.
        /// </summary>
        private Validatable<SyveRio.Shared.RequestNatureModel> selectedRequestNature;
        private Validatable<SyveRio.Shared.RequestTypeModel> selectedRequestType;
        private ObservableCollection<RequestTypeModel> requestTypes;
        private ObservableCollection<RequestNatureModel> requestNatures;
        /// <summary>
        /// Both pickers start enabled; OnAppearingCommand disables them when a navigation message
        /// preselects their values.
        /// </summary>
        private bool isRequestNatureEnabled = true;
        private bool isRequestTypeEnabled = true;
        /// <summary>
        /// Starts light grey; ValidateNameCommand switches it to dark red on every validation,
        /// whatever the result.
        /// </summary>
        private Microsoft.Maui.Graphics.Color colorBorder = Microsoft.Maui.Graphics.Colors.LightGray;
        private bool isEnabel = true;
        private ObservableCollection<PatientDisplayModel> family;

        /// <summary>
        /// Picker indices; -1 means nothing is selected, which is also what IndexOf returns for an
        /// item not in the list.
        /// </summary>
        private int selectedRequestNatureIndex;

        private int selectedRequestTypeIndex;
        #endregion

        /// <summary>
        /// Re-entry guard for SubmitCommand, so taps made while a request is in flight do nothing.
        /// </summary>
        private bool isSubmitting = false;

        #region Public Properties

        /// <summary>
        /// Gets Mobile.
        /// </summary>
        public Validatable<string> Mobile { get; private set; }

        /// <summary>
        /// Gets Name.
        /// </summary>
        public Validatable<string> Name { get; set; }

        /// <summary>
        /// Gets Email.
        /// </summary>
        public Validatable<string> Email { get; set; }

        /// <summary>
        /// Gets Message.
        /// </summary>
        public Validatable<string> Message { get; set; }

        /// <summary>
        /// Name ColorBorder.
        /// </summary>
        public Microsoft.Maui.Graphics.Color ColorBorder
        {
            get => this.colorBorder;
            set
            {
                this.SetProperty(ref this.colorBorder, value);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether IsEnabel.
        /// </summary>
        public bool IsEnabel
        {
            get => this.isEnabel;
            // Raises the change notification on every assignment, even when the value is the same.
            set
            {
                this.isEnabel = value;
                this.OnPropertyChanged(nameof(this.IsEnabel));
            }
        }

        /// <summary>
        /// Gets or sets RequestTypes.
        /// </summary>
        public ObservableCollection<RequestTypeModel> RequestTypes
        {
            get => this.requestTypes;

            set
            {
                this.SetProperty(ref this.requestTypes, value);
            }
        }

        /// <summary>
        /// Gets or sets SelectedRequestNature.
        /// </summary>
        public Validatable<RequestNatureModel> SelectedRequestNature
        {
            get => this.selectedRequestNature;

            set
            {
                this.SetProperty(ref this.selectedRequestNature, value);
            }
        }

        /// <summary>
        /// Set when a navigation message preselects a type; the callback passed with the change is
        /// empty, so this setter starts no reload.
        /// </summary>
        public int SelectedRequestTypeIndex
        {
            get => this.selectedRequestTypeIndex;

            set
            {
                this.SetProperty(ref this.selectedRequestTypeIndex, value, "selectedRequestTypeIndex", () =>
                {

                });
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether IsRequestNatureEnabled.
        /// </summary>
        public bool IsRequestNatureEnabled
        {
            get => this.isRequestNatureEnabled;

            set
            {
                this.SetProperty(ref this.isRequestNatureEnabled, value);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether IsRequestTypeEnabled.
        /// </summary>
        public bool IsRequestTypeEnabled
        {
            get => this.isRequestTypeEnabled;

            set
            {
                this.SetProperty(ref this.isRequestTypeEnabled, value);
            }
        }
        /// <summary>
        /// True whenever a session token is stored in Settings; AddValidations uses it to decide
        /// whether the name is filled in or must be typed.
        /// </summary>
        public bool IsLoggedIn
        {
            get => !string.IsNullOrEmpty(Settings.Token);
        }

        /// <summary>
        /// Sent with the request and used by AddValidations to choose a family member; while null,
        /// the main family member is chosen.
        /// </summary>
        public int? PatientId { get; set; }

        /// <summary>
        /// Gets or sets SelectedRequestNatureIndex.
        /// </summary>
        public int SelectedRequestNatureIndex
        {
            get => this.selectedRequestNatureIndex;

            set
            {
                // Setting a real index fetches the types for that nature and replaces
                // RequestTypes; for example, index 2 loads the types for RequestNatures[2].Id. An
                // index of -1 skips the fetch and keeps the current list.
                this.SetProperty(ref this.selectedRequestNatureIndex, value, "selectedRequestNatureIndex", async () =>
                {
                    try
                    {
                        if (value != -1)
                        {
                            IList<SyveRio.Shared.RequestTypeModel> requestTypeModels = await this.contactUsService.ReadRequsetTypes(this.RequestNatures[value].Id);
                            this.RequestTypes = new ObservableCollection<RequestTypeModel>(requestTypeModels);
                        }
                    }
                    catch (Exception)
                    {
                    }
                });
            }
        }

        /// <summary>
        /// Filled from Settings.FamilyList by the constructor's first background task; it stays
        /// null when no family list is stored.
        /// </summary>
        public ObservableCollection<PatientDisplayModel> Family
        {
            get
            {
                return this.family;
            }

            set
            {
                this.SetProperty(ref this.family, value);
            }
        }

        /// <summary>
        /// Gets or sets RequestNatures.
        /// </summary>
        public ObservableCollection<RequestNatureModel> RequestNatures
        {
            get => this.requestNatures;

            set
            {
                this.SetProperty(ref this.requestNatures, value);
            }
        }

        /// <summary>
        /// Gets or sets SelectedRequestType.
        /// </summary>
        public Validatable<RequestTypeModel> SelectedRequestType
        {
            get => this.selectedRequestType;

            set
            {
                this.SetProperty(ref this.selectedRequestType, value);
            }
        }
        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="ContactUsViewModel"/> class.
        /// </summary>
        public ContactUsViewModel()
        {
            try
            {
                // AddValidations replaces these instances, and the empty Error values set on them,
                // for every field except Name, which keeps its instance and may only gain a rule.
                this.Mobile = new Validatable<string>();
                this.Name = new Validatable<string>();
                this.Email = new Validatable<string>();
                this.SelectedRequestNature = new Validatable<RequestNatureModel>();
                this.SelectedRequestType = new Validatable<RequestTypeModel>();
                this.selectedRequestNature.Error = "";
                this.selectedRequestType.Error = "";

                // Runs before the background tasks so that Mobile.Value below lands on the
                // validator-built Mobile instead of one about to be replaced.
                this.AddValidations();

                // Not awaited, so the family list and mobile number appear only once this task
                // finishes; nothing is set when Settings holds no family list.
                Task.Run(() =>
                {
                    if (Settings.FamilyList != null)
                    {
                        var displayList = Settings.FamilyList.Select(t => new PatientDisplayModel(t));
                        this.Family = new ObservableCollection<PatientDisplayModel>(displayList);
                        this.Mobile.Value = Settings.Mobile;
                    }
                });

                // Natures are requested with argument 0, then the first nature's types are loaded
                // so the type picker has entries before any choice is made. OnAppearingCommand
                // polls RequestNatures until this task assigns it.
                _ = Task.Run(async () =>
                {
                    var requestNatureModels = (await this.contactUsService.ReadRequestNatures(0)).ToList();

                    this.RequestNatures = new ObservableCollection<RequestNatureModel>(requestNatureModels);

                    IList<RequestTypeModel> requestTypeModels = await this.contactUsService.ReadRequsetTypes(requestNatureModels.FirstOrDefault().Id);
                    this.RequestTypes = new ObservableCollection<RequestTypeModel>(requestTypeModels);
                });
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Gets OnAppearingCommand.
        /// </summary>
        public ICommand OnAppearingCommand
        {
            get
            {
                return new Command(() =>
                {
                    try
                    {
                        // Registered on each appearance and removed after one message is handled,
                        // so each appearance applies at most one navigation request. Registering
                        // while an earlier registration for this type is still active throws in
                        // the messenger, and the catch below absorbs it.
                        WeakReferenceMessenger.Default.Register<Messages.NavigationArgs>(this, async (r, args) =>
                        {
                            try
                            {
                                // The request-report tile sends the nature alone.
                                if (args.Value is int nature)
                                    args = new Messages.NavigationArgs(new Tuple<int, int, string>(nature, 0, ""));
                                int counters = 0;

                                // This waits for the constructor's background load to fill
                                // RequestNatures. It gives up after 300 delays of 100 ms each,
                                // about 30 s, as over a slow network.
                                while (this.RequestNatures == null)
                                {
                                    if (counters == 300)
                                        return;
                                    await Task.Delay(100);
                                    counters++;
                                }

                                // Finds the nature by Id. If none matches, requestNature is null,
                                // IndexOf gives -1 and the index setter skips its fetch, but the
                                // nature picker is still disabled below.
                                var requestNature = this.RequestNatures.Where(x => x.Id.Equals(args.Value.Item1)).FirstOrDefault();

                                this.SelectedRequestNatureIndex = this.RequestNatures.IndexOf(requestNature);
                                this.SelectedRequestNature.Value = requestNature;
                                this.IsRequestNatureEnabled = false;


                                // Fetches the types again and awaits them, so RequestTypes holds
                                // this nature's types before the type lookup below. A nature of 0
                                // skips the fetch and keeps the list already loaded.
                                if (args.Value.Item1 is not 0)
                                {
                                    IList<RequestTypeModel> requestTypeModels = await this.contactUsService.ReadRequsetTypes(args.Value.Item1);
                                    this.RequestTypes = new ObservableCollection<RequestTypeModel>(requestTypeModels);
                                }
                                // A type of 0, as built for the nature-only message, leaves the
                                // type picker free; any other id is selected and locked. For
                                // example, a message (5, 12, name) selects nature 5, loads its
                                // types, then selects and locks type 12.
                                if (args.Value.Item2 != 0)
                                {
                                    var requestType = this.RequestTypes.Where(x => x.Id == args.Value.Item2).FirstOrDefault();
                                    this.SelectedRequestTypeIndex = this.RequestTypes.IndexOf(requestType);
                                    this.SelectedRequestType.Value = requestType;
                                    this.IsRequestTypeEnabled = false;
                                }
                                /// Message
                                if (args.Value.Item3 is not "")
                                {
                                    // A non-empty doctor name prefills the message in Arabic or
                                    // English according to Settings.IsArabic. The empty string
                                    // from the nature-only case leaves the message untouched.
                                    if (Settings.IsArabic)
                                    {
                                        this.Message.Value = $"حجز موعد مع الطبيب {args.Value.Item3}";

                                    }
                                    else
                                    {
                                        this.Message.Value = $"Book Appointment with dr.{args.Value.Item3}";

                                    }
                                }

                            }
                            catch (Exception)
                            {
                            }
                            // Reached after the handler finishes or a caught exception. The
                            // timeout return above exits before this line, so in that case the
                            // registration remains.
                            WeakReferenceMessenger.Default.Unregister<Messages.NavigationArgs>(this);
                        });
                    }
                    catch (Exception)
                    {
                    }
                });
            }
        }

        private void AddValidations()
        {
            try
            {
                // A logged-in user's name is filled in and gets no required rule; a guest must
                // type a name, which the rule below enforces.
                if (this.IsLoggedIn)
                {
                    // Called from the constructor, which runs before any object initializer could
                    // set PatientId, so here PatientId is null and the main family member's first
                    // name is used.
                    var selectedPatient = this.PatientId.HasValue
                        ? Settings.FamilyList.FirstOrDefault(x => x.PatientId == this.PatientId.Value)
                        : Settings.FamilyList.FirstOrDefault(x => x.IsMain);

                    if (selectedPatient != null)
                        this.Name.Value = Settings.IsArabic ? selectedPatient.ArabicFirstName : selectedPatient.EnglishFirstName;
                }
                else
                {
                    this.Name.Validations.Add(new SyveRio.Validations.IsNotNullOrEmptyRule<string>
                    {
                        ValidationMessage = string.Format(SyveRio.Resources.Errors.RequiredField, Resources.Display.UserName)
                    });
                }

                // Each Validator.Build chain creates a new Validatable with a required rule whose
                // message names the field. Email also gets an email-format rule with an empty
                // message.
                this.Mobile = Validator.Build<string>()
                .IsRequired(string.Format(Resources.Errors.RequiredField, Resources.Display.Mobile));

                this.Email = Validator.Build<string>()
                    .IsRequired(string.Format(SyveRio.Resources.Errors.RequiredField, SyveRio.Resources.Display.Email))
                    .WithRule(new EmailRule(), "")
                    ;

                this.Message = Validator.Build<string>()
                .IsRequired(string.Format(Resources.Errors.RequiredField, Resources.Display.Message));

                this.SelectedRequestNature = Validator.Build<RequestNatureModel>()
                .IsRequired(string.Format(Resources.Errors.RequiredField, Resources.Display.RequestNature));

                this.SelectedRequestType = Validator.Build<RequestTypeModel>()
                .IsRequired(string.Format(Resources.Errors.RequiredField, Resources.Display.RequestType));
            }
            catch (Exception)
            {
            }
        }

        #region ValidateCommand
        private bool ValidateNameCommand()
        {
            this.ColorBorder = Microsoft.Maui.Graphics.Colors.DarkRed;
            return this.Name.Validate();
        }

        private bool ValidateEmailCommand()
        {
            return this.Email.Validate();
        }

        private bool ValidateMobileCommand()
        {
            return this.Mobile.Validate();
        }

        private bool ValidateMessageCommand()
        {
            return this.Message.Validate();
        }

        private bool ValidateRequestNatureCommand()
        {
            return this.SelectedRequestNature.Validate();
        }

        private bool ValidateSelectedRequestTypeCommand()
        {
            return this.SelectedRequestType.Validate();
        }

        /// <summary>
        /// Validate.
        /// </summary>
        /// <returns>return.</returns>
        public bool Validate()
        {

            // All six checks run before the results are combined, instead of stopping at the first
            // failure, so every invalid field shows its error at once.
            bool name = this.ValidateNameCommand();
            bool email = this.ValidateEmailCommand();
            bool mobile = this.ValidateMobileCommand();
            bool message = this.ValidateMessageCommand();
            bool requestNature = this.ValidateRequestNatureCommand();
            bool requestType = this.ValidateSelectedRequestTypeCommand();

            return name && email && mobile && message && requestNature && requestType;
        }

        #endregion
        /// <summary>
        /// Gets SubmitCommand.
        /// </summary>
        public ICommand SubmitCommand
        {
            get
            {
                return new Command(async () =>
                {
                    // Checked before validation, so taps during an in-flight submit neither
                    // re-validate nor resend.
                    if (this.isSubmitting)
                        return;

                    bool isValid = this.Validate();

                    if (isValid)
                    {
                        // Set only after validation passes; the finally block clears it on every
                        // outcome.
                        this.isSubmitting = true;
                        try
                        {

                            // IsBusy is changed through the main thread because the view binds to
                            // it while this command runs asynchronously.
                            Device.BeginInvokeOnMainThread(() =>
                            {
                                this.IsBusy = true;
                            });

                            // Subject joins the nature and type names with one space, so names A
                            // and B give "A B". DeviceType is the platform name in lower case,
                            // such as "android".
                            ContactUsModel contactUs = new ContactUsModel
                            {
                                ContactUsTypeId = this.selectedRequestType.Value.Id,
                                ContactNatureId = this.selectedRequestNature.Value.Id,
                                Name = this.Name.Value,
                                Email = this.Email.Value,
                                Message = this.Message.Value,
                                MobileNumber = this.Mobile.Value,
                                Subject = $"{this.selectedRequestNature.Value.Name} {this.selectedRequestType.Value.Name}",
                                LanguageType = Settings.Language,
                                PatientId = this.PatientId,
                                DeviceToken = new DeviceToken
                                {
                                    OldDeviceToken = Settings.OldDeviceToken,
                                    NewDeviceToken = Settings.DeviceToken,
                                    DeviceType = DeviceInfo.Platform.ToString().ToLower()
                                }
                            };

                            // The service's boolean chooses between the thank-you toast and the
                            // not-sent toast; a thrown exception goes to the catch blocks instead.
                            bool isSended = await this.contactUsService.Request(contactUs);

                            Device.BeginInvokeOnMainThread(() =>
                            {
                                this.IsBusy = false;
                            });

                            if (isSended)
                            {
                                this.isSubmitting = false;
                                // Logged-in users are returned to the root without animation and
                                // then sent to ChatOnlinePage after a 100 ms pause; guests are
                                // only returned to the root.
                                if (Settings.IsLoggedIn)
                                {
                                    var nav = Shell.Current.Navigation;

                                    // Clear all pages
                                    await nav.PopToRootAsync(false);
                                    // Very useful to solve the issue
                                    await Task.Delay(100);

                                    // Go to the chat page
                                    this.navigationService.NavigateTo(typeof(ChatOnlinePage));
                                }
                                else
                                {
                                    var nav = Shell.Current.Navigation;

                                    // Clear all pages
                                    await nav.PopToRootAsync(false);
                                    // Very useful to solve the issue
                                    await Task.Delay(100);
                                }

                                // Shown after navigation completes, so the thank-you toast, with a
                                // duration of 7000, appears over the page reached.
                                Toast.Instance.Show<ToastPage>(new
                                {
                                    Message = Settings.IsArabic ? "شكرًا لإرسال رسالتك. نحن نعمل على طلبك وسنتواصل معك في أقرب وقت ممكن." : "Thank you for sending your message. We are processing your request and will get back to you as soon as possible",
                                    Duration = 7000
                                });
                            }
                            else
                            {
                                Toast.Instance.Show<ToastPage>(new
                                {
                                    Message = Settings.IsArabic ? "لم يتم الإرسال. الرجاء التحقق من البيانات والمحاولة مرة أخرى" : "Message not sent. Please check your details and try again.",
                                    Duration = 7000
                                });
                            }
                        }
                        catch (HttpNotFoundException)
                        {
                            // HttpNotFoundException gets a fixed generic text, while any other
                            // exception shows its own message; both toasts use a duration of
                            // 20500.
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
                                Message = ex.Message,
                                Duration = 20500
                            });
                        }
                        finally
                        {
                            // Runs on every path, including success where isSubmitting was already
                            // cleared, so the busy indicator and the guard are always reset.
                            Device.BeginInvokeOnMainThread(() =>
                            {
                                this.IsBusy = false;
                            });
                            this.isSubmitting = false;
                        }
                    }
                });
            }
        }

        /// <summary>
        /// Gets CancelCommand.
        /// </summary>
        public ICommand CancelCommand
        {
            get
            {
                return new Command(() =>
                {
                    // Delegates to the navigation service from the base class; the form's fields
                    // are not reset here.
                    this.navigationService.RefreshPages();
                });
            }
        }
    }
}
