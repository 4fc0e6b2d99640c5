#nullable enable
namespace SyveRio.Views;

public partial class ChatOnlinePage : BasePage
{
  public ChatOnlinePage()
  {
    this.InitializeComponent();
    // Binds the page to the view model from the static Instance property.
    this.BindingContext = SyveRio.ViewModels.ChatOnlineViewModel.Instance;
  }
}
