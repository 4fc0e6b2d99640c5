/*
 * Collects the current, new and confirmation passwords as validated fields and changes the
 * password through IProfileDetailSetvice. UpdateCommand first asks the service to check the
 * current password and stores the answer in IsEditePassword. It then runs Validate, which needs
 * that flag as well as the field rules, and only then calls UpdatePassword. On success the main
 * page is replaced with a new AppShell. IsBusy is toggled through the main thread around each
 * service call, and failures appear as toasts.
 */
using System.Windows.Input;
using SyveRio.ViewModels;
using SyveRio.Resources;
using Plugin.ValidationRules;
using Plugin.ValidationRules.Extensions;
using SyveRio.Services.ProfileDetaliSetvice;
using AiForms.Dialogs;
using SyveRio.Views.Dialogs;
using SyveRio.Helpers;
using SyveRio.Shared;

namespace SyveRio.ViewModels;
public class ChangePasswordViewModel : BaseViewModel
{

    #region Services
    /// <summary>
    /// This is expression-bodied, so every use resolves the service from DependencyService again.
    /// </summary>
    private IProfileDetailSetvice profileService => DependencyService.Get<IProfileDetailSetvice>();
    #endregion

    #region Tempaltes
    public Validatable<string> ConfirmPassword { get; set; }
    
    public Validatable<string> NewPassword { get; set; }

    public Validatable<string> CurrentPassword { get; set; }

    private bool isEditePassword;
    
    /// <summary>
    /// This flag is set only from a CheckPassword result. ValidateNewPasswordCommand reads it, so a
    /// new password counts only after the current one was accepted.
    /// </summary>
    public bool IsEditePassword
    {
        get => isEditePassword;
        set => SetProperty(ref isEditePassword, value);
    }
    #endregion

    #region Constructors

    public ChangePasswordViewModel()
    {
        CurrentPassword = new Validatable<string>();
        NewPassword = new Validatable<string>();
        ConfirmPassword = new Validatable<string>();

        AddValidations();
    }
    void AddValidations()
    {
        CurrentPassword = Validator.Build<string>().IsRequired(string.Format(Errors.RequiredField, Display.CurrentPassword));
        NewPassword = Validator.Build<string>().IsRequired(string.Format(Errors.RequiredField, Display.Password));

        // The When guard skips the match rule while the confirmation is empty, so an empty
        // confirmation passes. The lambda reads NewPassword.Value at validation time. For example,
        // new "abc1" with confirm "abc2" fails with DontMatch, while new "abc1" with an empty
        // confirm passes.
        ConfirmPassword = Validator.Build<string>()
           .When(_ => !string.IsNullOrEmpty(ConfirmPassword.Value))
           .Must(x => { return (x == NewPassword.Value); },
           string.Format(Errors.DontMatch, Display.ConfirmPassword));
    }
    #endregion

    #region Methods
    private bool ValidateCurrentPassword()
    {
        return CurrentPassword.Validate();

    }
    private bool ValidateNewPasswordCommand()
    {
        // Returns false even for a filled new password when IsEditePassword is false, for example
        // before any successful CheckPassword.
        return NewPassword.Validate() && IsEditePassword;
    }
    private bool ValidateConfirmPasswordCommand()
    {
        return ConfirmPassword.Validate();
    }
    #endregion

    #region Commands

    /// <summary>
    /// A false answer clears IsEditePassword and a true one sets it. An exception leaves the flag
    /// unchanged and shows nothing.
    /// </summary>
    public ICommand CheckPasswordCommand => new Command(async () =>
    {
        try
        {
            var response = await profileService.CheckPassword(CurrentPassword.Value);
            if (response == false)
            {
                IsEditePassword = false;
                return;
            }
            IsEditePassword = true;

        }
        catch (Exception ex)
        {

        }
    });

    /// <summary>
    /// Each validator runs into its own variable before the results are combined. Because
    /// &amp;&amp; is not short-circuiting here, all three fields get their rules applied and their
    /// errors set.
    /// </summary>
    public async Task<bool> Validate()
    {
        var isvalidCurrentPassword = ValidateCurrentPassword();
        var isNewPasswordValid = ValidateNewPasswordCommand();
        var isConfirmPasswordValid = ValidateConfirmPasswordCommand();
        return isvalidCurrentPassword && isNewPasswordValid && isConfirmPasswordValid;
    }


    public ICommand UpdateCommand => new Command(async () =>
    {
        try
        {
            // BeginInvokeOnMainThread only queues the change, so IsBusy may not yet be true when
            // the service call starts.
            Device.BeginInvokeOnMainThread(() =>
            {
                IsBusy = true;
            });
            var response = await profileService.CheckPassword(CurrentPassword.Value);
            Device.BeginInvokeOnMainThread(() =>
            {
                IsBusy = false;
            });
            // A rejected current password shows an Invalid toast and stops before any field
            // validation or update.
            if (response == false)
            {
                IsEditePassword = false;
                Toast.Instance
              .Show<ToastPage>(
              new
              {
                  Message = string.Format(Resources.Errors.Invalid, Resources.Display.Password),
                  DurationMilliseconds = 2500
              });

                return;
            }
            IsEditePassword = true;

            // This runs after the server check, so the IsEditePassword part of Validate is already
            // true here.
            var isValid = await Validate();
            if (isValid)
            {
                try
                {
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        IsBusy = true;
                    });

                    var result = await profileService.UpdatePassword(NewPassword.Value);
                    // A false result raises no exception and shows nothing. The page stays, and
                    // finally clears IsBusy.
                    if (result)
                    {
                        Toast.Instance
                         .Show<ToastPage>(
                          new
                          {
                              Message = string.Format(Resources.Display.SuccessfullyCompleted, Resources.Display.Change, Display.Password),
                              DurationMilliseconds = 2500
                          });
                        // Replacing MainPage with a new AppShell discards the current navigation,
                        // including this page.
                        Application.Current.MainPage = new AppShell();
                    }

                }
                catch (HttpNotFoundException ex)
                {
                    // Not-found errors get a fixed message picked by Settings.IsArabic. It is
                    // shown for 20500 ms, against 2500 ms for the normal messages.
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
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        IsBusy = false;
                    });
                }
            }

        }
        catch (Exception ex)
        {
            // The outer catch covers failures of the first CheckPassword call and any exception
            // thrown outside the inner try. It clears IsBusy and shows the exception text.
            Device.BeginInvokeOnMainThread(() => IsBusy = false);
            Toast.Instance.Show<ToastPage>(new { Message = ex.Message, DurationMilliseconds = 20500 });
        }
    });

    #endregion
}
