/*
 * Builds a fixed list of two branch entries and offers three commands that first close every modal
 * page on the Shell, then report the result through the default WeakReferenceMessenger. Choosing a
 * branch sends SelectBranchDialog with that branch's id. The virtual consultation command asks for
 * navigation to BookingPage and then sends NavigationArgs for the national branch. Closing sends
 * CloseBranchDialog with an OK result.
 */
using CommunityToolkit.Mvvm.Messaging;
using SyveRio.Helpers;
using SyveRio.Messages;
using SyveRio.Models;
using SyveRio.Resources;
using SyveRio.Views;
using System.Collections.ObjectModel;
using System.Windows.Input;

namespace SyveRio.ViewModels;

public class BranchesViewModel : BaseViewModel
{
    #region Properties
    ObservableCollection<AboutUsModel> items;
    /// <summary>
    /// The setter raises a change notice by name, so a binding updates when the whole collection is
    /// replaced. Adding or removing items notifies through ObservableCollection itself.
    /// </summary>
    public ObservableCollection<AboutUsModel> Items
    {
        get => items;
        set { items = value; OnPropertyChanged(nameof(Items)); }
    }

    #endregion

    #region Constructor
    public BranchesViewModel()
    {
        FillData();
    }

    #endregion

    #region Private Methods

    private void FillData()
    {
        try
        {
            Items = new ObservableCollection<AboutUsModel>
            {
                new AboutUsModel
                {
                    // Each Id is a Branches member cast to int, which matches the boxed int that
                    // SelectBranchCommand checks for.
                    Id = (int)Branches.jeddah,
                    Name = Display.SELLEZOKingFahad,
                    Image="SyveRio.Resources.Images.smcone.png",

                    Description=Display.ContectTelphone,

                },
                new AboutUsModel
                {
                    Id = (int)Branches.riyadh,
                    Name = Display.SELLEZOKingAbdullah,
                    Image="SyveRio.Resources.Images.twosmc.png",
                    Description=Display.ContectTelphoneAbudall,

                },

            };
        }
        catch (Exception)
        {

        }
    }

    #endregion


    #region Commands

    /// <summary>
    /// The parameter arrives as object. Anything that is not a boxed int, including null, is
    /// ignored and no message is sent.
    /// </summary>
    public ICommand SelectBranchCommand => new Command(async (branchId) =>
    {
        try
        {
            if (branchId is int)
            {
                int selectedBranchId = (int)branchId;
                if (Shell.Current.Navigation.ModalStack.Count > 0)
                {
                    // Pops one modal per pass and awaits it, so the next count reads the shrunken
                    // stack. The message goes out only after the stack is empty.
                    while (Shell.Current.Navigation.ModalStack.Count > 0)
                    {
                        await Shell.Current.Navigation.PopModalAsync();
                    }
                }

                WeakReferenceMessenger.Default.Send(new SelectBranchDialog(selectedBranchId));
            }
        }
        catch (Exception ex)
        {

        }
    });


    public ICommand VirtualConsulltationCommand => new Command(async () =>
    {
        try
        {
            if (Shell.Current.Navigation.ModalStack.Count > 0)
            {
                while (Shell.Current.Navigation.ModalStack.Count > 0)
                {
                    await Shell.Current.Navigation.PopModalAsync();
                }
            }

            navigationService.NavigateTo(typeof(BookingPage));
            // Navigation to BookingPage is requested first, then NavigationArgs carries
            // Branches.national cast to int.
            WeakReferenceMessenger.Default.Send(new NavigationArgs((int)Branches.national));
        }
        catch (Exception ex)
        {

        }
    });

    public ICommand CloseCommand => new Command( async () =>
    {

        try
        {
            if (Shell.Current.Navigation.ModalStack.Count > 0)
            {
                while (Shell.Current.Navigation.ModalStack.Count > 0)
                {
                    await Shell.Current.Navigation.PopModalAsync();
                }
            }

            // Closing reports PopupMessageDialogResult.OK to listeners once the modal stack has
            // been emptied.
            WeakReferenceMessenger.Default.Send(new CloseBranchDialog(Shared.PopupMessageDialogResult.OK));
       
        }
        catch (Exception ex)
        {

        }
    });

   
   

    #endregion
}
