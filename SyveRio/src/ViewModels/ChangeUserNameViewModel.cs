/*
 * Changes the signed-in user's name, with the current one read from Settings.UserName, after the
 * current password is confirmed. UpdateCommand calls IProfileDetailSetvice in a fixed order:
 * CheckPassword, then CheckNewUserName, then Validate on both fields, then UpdateUserName. A false
 * answer from either check shows a toast and stops. On success the new name is written to
 * Settings.UserName before the main page is replaced with a new AppShell. IsBusy is set and
 * cleared on the main thread around each service call, and exceptions end in toasts.
 */
using System.Windows.Input;
using AiForms.Dialogs;
using SyveRio.Extensions;
using SyveRio.Helpers;
using SyveRio.Resources;
using SyveRio.Services.ProfileDetaliSetvice;
using SyveRio.Shared;
using SyveRio.Views.Dialogs;
using SyveRio.ViewModels;
using Plugin.ValidationRules.Extensions;
using Plugin.ValidationRules;

namespace SyveRio.ViewModels;
public class ChangeUserNameViewModel : BaseViewModel
{
    #region Services
    /// <summary>
    /// This is expression-bodied, so every use resolves the service from DependencyService again.
    /// </summary>
    private IProfileDetailSetvice profileService => DependencyService.Get<IProfileDetailSetvice>();
    #endregion

    #region Tempaltes
    public Validatable<string> NewUserName { get; set; }

    public Validatable<string> CurrentPassword { get; set; }

    private bool isEditeUserName;
    public bool IsEditeUserName
    {
        get => isEditeUserName;
        set => SetProperty(ref isEditeUserName, value);
    }
    /// <summary>
    /// Reads Settings.UserName on each get and raises no change notice of its own.
    /// </summary>
    public string CurrentUserName => Settings.UserName;
    #endregion

    #region Constructors

    public ChangeUserNameViewModel()
    {
        CurrentPassword = new Validatable<string>();
        NewUserName = new Validatable<string>();
        AddValidations();
    }
    void AddValidations()
    {
        CurrentPassword = Validator.Build<string>().IsRequired(string.Format(Errors.RequiredField, Display.CurrentPassword));
        // The second Must rule reports CharacterArbaicNotAllowed for any non-empty name that
        // IsEnglishLetter rejects.
        NewUserName = Validator.Build<string>().IsRequired(string.Format(Errors.RequiredField, Display.UserName));
        // These rules are added after IsRequired, so an empty name fails as required and skips
        // both Must rules through When. Length must be under 25, so 24 characters pass and 25 fail.
        NewUserName
             .When(x => !string.IsNullOrEmpty(x))
            .Must(x => { return (x.Length < 25); },
           string.Format(Resources.Errors.MaximumLength, Resources.Display.UserName, 15))
           .Must(x => x.IsEnglishLetter(), string.Format(Resources.Errors.CharacterArbaicNotAllowed));
    }

    #endregion

    #region Methods
    private bool ValidateCurrentPassword()
    {
        return CurrentPassword.Validate();

    }
    private bool ValidateNewUserNameCommand()
    {
        return NewUserName.Validate();
    }

    #endregion

    #region Commands

    /// <summary>
    /// Both validators run into separate variables before the results are combined, so each field
    /// gets its rules applied and its error set.
    /// </summary>
    public async Task<bool> Validate()
    {
        var isvalidCurrentPassword = ValidateCurrentPassword();
        var isNewUserNameValid = ValidateNewUserNameCommand();
        return isNewUserNameValid && isvalidCurrentPassword;
    }
    public ICommand UpdateCommand => new Command(async () =>
    {

        try
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                IsBusy = true;
            });

            // The service checks come before Validate, so CheckNewUserName gets the raw value even
            // when it is empty or breaks the local length or letter rules.
            var response = await profileService.CheckPassword(CurrentPassword.Value);
            Device.BeginInvokeOnMainThread(() =>
            {
                IsBusy = false;
            });

            // A rejected password shows an Invalid toast and returns before the name is checked,
            // so no availability call is made.
            if (response == false)
            {
                Toast.Instance
                 .Show<ToastPage>(
                  new
                  {
                      Message = string.Format(Resources.Errors.Invalid, Resources.Display.Password),
                      DurationMilliseconds = 2500
                  });
                return;
            }

            Device.BeginInvokeOnMainThread(() =>
            {
                IsBusy = true;
            });
            var userNameAvailable = await profileService.CheckNewUserName(NewUserName.Value);
            Device.BeginInvokeOnMainThread(() =>
            {
                IsBusy = false;
            });

            // A false answer means the name is taken. The Duplicate toast appears and nothing is
            // validated or saved.
            if (userNameAvailable == false)
            {
                Toast.Instance
                 .Show<ToastPage>(
                  new
                  {
                      Message = string.Format(Resources.Errors.Duplicate, Resources.Display.UserName),
                      DurationMilliseconds = 2500
                  });

                return;
            }
            var isValid = await Validate();
            if (isValid)
            {
                try
                {
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        IsBusy = true;
                    });
                    var result = await profileService.UpdateUserName(NewUserName.Value);

                    if (result)
                    {
                        // Settings is written only when the service reports success, and before
                        // the new AppShell is built. CurrentUserName therefore reads the new name
                        // afterwards.
                        Settings.UserName = NewUserName.Value;

                        Toast.Instance
                         .Show<ToastPage>(
                          new
                          {
                              Message = string.Format(Resources.Display.SuccessfullyCompleted, Resources.Display.Change, Display.UserName),
                              DurationMilliseconds = 2500
                          });
                        Application.Current.MainPage = new AppShell();
                    }
                }
                catch (HttpValidationException ex)
                {
                    var key = ex.Errors[0].Key;
                }
                catch (HttpNotFoundException ex)
                {
                    // Not-found errors get a fixed message picked by Settings.IsArabic and shown
                    // for 20500 ms.
                    Toast.Instance
                     .Show<ToastPage>(
                      new
                      {
                          Message = Settings.IsArabic ? "حدث خطأ ما، يرجى المحاولة لاحقًا وسنعمل على إصلاحه في أسرع وقت ممكن." : "Something went wrong, please try later so we will fix it as soon as possible.",

                          DurationMilliseconds = 20500
                      });
                }
                catch (Exception ex)
                {
                    Toast.Instance
                     .Show<ToastPage>(
                      new
                      {
                          Message = ex.Message,
                          DurationMilliseconds = 20500
                      });
                }
                finally
                {
                    // The finally block clears IsBusy on every exit from the inner try, including
                    // the path where result is false.
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        IsBusy = false;
                    });
                }

            }

        }
        catch (Exception ex)
        {
            // This catches failures from either check call or from Validate. It clears IsBusy and
            // shows the exception message for 20500 ms.
            Device.BeginInvokeOnMainThread(() => IsBusy = false);
            Toast.Instance.Show<ToastPage>(new { Message = ex.Message, DurationMilliseconds = 20500 });
        }
    });
    

    #endregion
}
