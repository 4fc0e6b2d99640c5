/*
 * Builds the eligibility list's item template in code rather than XAML. Each result becomes a
 * vertical stack of horizontal rows, and each row holds a caption, a colon and a value label bound
 * to one property of the item. Every label gets a named style, looked up first in the page's
 * resources and then in the application's.
 */
using SyveRio.Helpers;
using SyveRio.Models;
using SyveRio.Resources;
using SyveRio.ViewModels;

namespace SyveRio.Views;

public partial class CheckEligibilityPage : BasePage
{
    public CheckEligibilityPage()
    {
        // InitializeComponent creates EligibilityList from the XAML, so the template can only be
        // assigned after it has run.
        InitializeComponent();
        EligibilityList.ItemTemplate = CreateEligibilityTemplate();
    }

    private DataTemplate CreateEligibilityTemplate()
    {
        // The factory runs once per displayed item, so every result gets its own set of labels
        // bound to that item's context.
        return new DataTemplate(() =>
        {
            // The SiteEligibility value is built here rather than through CreateValueLabel because
            // only this value is bold.
            var eligibilityValue = new Label
            {
                FontAutoScalingEnabled = false,
                FontAttributes = FontAttributes.Bold,
                HorizontalOptions = LayoutOptions.Start,
                VerticalTextAlignment = TextAlignment.Center,
                Style = GetStyle("LabelInFrame"),
                FontSize = 14
            };
            // A plain path binding resolves against the BindingContext that the list gives each
            // generated item.
            eligibilityValue.SetBinding(Label.TextProperty, "SiteEligibility");

            // There are nine rows, in fixed display order. Only the PolicyNumber row passes false,
            // so its caption and colon keep the default vertical alignment while the other rows
            // are centred.
            return new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Children =
                {
                    CreateDetailRow(CreateCaptionLabel(Display.Eligibility, true), CreateCaptionLabel(": ", true), eligibilityValue),
                    CreateDetailRow(CreateCaptionLabel(Display.PolicyNumber, false), CreateCaptionLabel(": ", false), CreateValueLabel("PolicyNumber")),
                    CreateDetailRow(CreateCaptionLabel(Display.InsuranceCompanyName, true), CreateCaptionLabel(": ", true), CreateValueLabel("InsuranceCompanyName")),
                    CreateDetailRow(CreateCaptionLabel(Display.ClassName, true), CreateCaptionLabel(": ", true), CreateValueLabel("ClassName")),
                    CreateDetailRow(CreateCaptionLabel(Display.PolicyHolder, true), CreateCaptionLabel(": ", true), CreateValueLabel("PolicyHolder")),
                    CreateDetailRow(CreateCaptionLabel(Display.inceptionDate, true), CreateCaptionLabel(": ", true), CreateValueLabel("IssueDate", "{0:ddd, dd MMM yyyy,}")),
                    CreateDetailRow(CreateCaptionLabel(Display.InsurancePolicyExpiryDate, true), CreateCaptionLabel(": ", true), CreateValueLabel("ExpiryDate", "{0:ddd, dd MMM yyyy,}")),
                    CreateDetailRow(CreateCaptionLabel(Display.MaxLimit, true), CreateCaptionLabel(": ", true), CreateValueLabel("MaxLimit")),
                    CreateDetailRow(CreateCaptionLabel(Display.ApprovalLimit, true), CreateCaptionLabel(": ", true), CreateValueLabel("ApprovalLimit"))
                }
            };
        });
    }

    /// <summary>
    /// Children are laid out left to right, so the caption must come first, the separator second
    /// and the value last.
    /// </summary>
    private static StackLayout CreateDetailRow(Label caption, Label separator, Label value)
    {
        return new StackLayout
        {
            Orientation = StackOrientation.Horizontal,
            Children = { caption, separator, value }
        };
    }

    /// <summary>
    /// Captions use size 15, one point larger than the value labels. With centerVertically false,
    /// VerticalTextAlignment is left untouched.
    /// </summary>
    private Label CreateCaptionLabel(string text, bool centerVertically)
    {
        var label = new Label
        {
            Text = text,
            FontSize = 15,
            HorizontalOptions = LayoutOptions.Start,
            HorizontalTextAlignment = TextAlignment.Start,
            FontAutoScalingEnabled = false,
            Style = GetStyle("LabelText")
        };
        if (centerVertically)
        {
            label.VerticalTextAlignment = TextAlignment.Center;
        }
        return label;
    }

    /// <summary>
    /// A null stringFormat shows the bound value as plain text.
    /// </summary>
    private Label CreateValueLabel(string path, string stringFormat = null)
    {
        // Value labels are always vertically centred, unlike captions, whose centring depends on
        // the row.
        var label = new Label
        {
            HorizontalOptions = LayoutOptions.Start,
            VerticalTextAlignment = TextAlignment.Center,
            HorizontalTextAlignment = TextAlignment.Start,
            FontAutoScalingEnabled = false,
            Style = GetStyle("LabelInFrame"),
            FontSize = 14
        };
        // A non-null stringFormat is applied to the bound value before display, which is how the
        // two date rows get their day and month names.
        label.SetBinding(Label.TextProperty, new Binding(path, stringFormat: stringFormat));
        return label;
    }

    /// <summary>
    /// The page's own resources take precedence over application-wide ones with the same key.
    /// </summary>
    private Style GetStyle(string key)
    {
        if (Resources.TryGetValue(key, out var value))
        {
            // A resource with this key that is not a Style gives null here instead of throwing.
            return value as Style;
        }
        // The null check keeps the lookup from dereferencing a missing application object; in that
        // case the method falls through to null.
        if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out value))
        {
            return value as Style;
        }
        // A missing key leaves the label with no style; the explicit font settings still apply.
        return null;
    }
}
