/*
 * Code-behind that loads the page layout and binds a new BookingViewModel as its context.
 */
using SyveRio.ViewModels;

namespace SyveRio.Views;

public partial class BookingView : ContentPage
{
	public BookingView()
	{
        try
        {
            InitializeComponent();
            BindingContext = new BookingViewModel();
        }
        catch(Exception ex) 
        { }
    }
}
