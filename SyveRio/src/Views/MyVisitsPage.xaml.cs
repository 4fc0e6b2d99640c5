/*
 * Page code-behind whose constructor sets the visits list template, binds the injected view model
 * and stores a logger.
 */
using Microsoft.Extensions.Logging;
using SyveRio.ViewModels;

namespace SyveRio.Views;

public partial class MyVisitsPage : BasePage
{
    private readonly ILogger<MyVisitsPage> logger;

    public MyVisitsPage(VisitViewModel visitViewModel, ILogger<MyVisitsPage> logger)
    {
        InitializeComponent();
        // Must follow InitializeComponent, which creates visitsList from the markup.
        visitsList.ItemTemplate = new DataTemplate(LoadVisitTemplate);
        BindingContext = visitViewModel;
        this.logger = logger;
    }
}
