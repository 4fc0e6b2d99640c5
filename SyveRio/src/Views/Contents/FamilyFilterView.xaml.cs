/*
 * Passes values bound to this view on to its view model. Each property-changed callback copies the
 * new value into the FamilyFilterViewModel held as BindingContext, so BindingContext must be that
 * type before any value is set. The copy goes one way only: the getters return the view's stored
 * value.
 */
using SyveRio.ViewModels;
using System.Windows.Input;

namespace SyveRio.Views.Contents;

public partial class FamilyFilterView : ContentView
{
	public FamilyFilterView()
	{
		InitializeComponent();
	}

	/// <summary>
	/// The default of true is not copied, because property-changed callbacks run only when a set
	/// value differs from the current one.
	/// </summary>
	public static readonly BindableProperty ShowAllFamilyProperty = BindableProperty.Create(nameof(ShowAllFamily), typeof(bool), typeof(FamilyFilterView), true, BindingMode.TwoWay, propertyChanged: (bindableObject, oldValue, newValue) =>
	{
		var view = bindableObject as FamilyFilterView;
		var viewModel = view.BindingContext as FamilyFilterViewModel;
		viewModel.ShowAllFamily = (bool)newValue;
	});

	public static readonly BindableProperty SelectPatientsCommandProperty = BindableProperty.Create(nameof(SelectPatientsCommand), typeof(ICommand), typeof(FamilyFilterView), null, BindingMode.TwoWay, propertyChanged: (bindableObject, oldValue, newValue) =>
	{
		var view = bindableObject as FamilyFilterView;
		var viewModel = view.BindingContext as FamilyFilterViewModel;
		viewModel.SelectPatientsCommand = newValue as ICommand;
	});

	public bool ShowAllFamily
	{
		get => (bool)GetValue(ShowAllFamilyProperty);
		set => SetValue(ShowAllFamilyProperty, value);
	}

	public ICommand SelectPatientsCommand
	{
		get => (ICommand)GetValue(SelectPatientsCommandProperty);
		set => SetValue(SelectPatientsCommandProperty, value);
	}
}
