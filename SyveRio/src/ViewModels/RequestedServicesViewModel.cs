/*
 * Loads a visit's requested services, groups them for display, and checks in one group at a time,
 * with confirmation, result and payment dialogs. A Loadservices message supplies the appointment,
 * and its handler reads the services through the API and groups them into Services. CheckInCommand
 * validates the chosen group and may ask for confirmation through a ConfirmDialog message handler
 * before calling Process, which posts the check-in. A Pending result calls GotoPayment, which
 * waits for the dialog's answer and then opens a payment page. Dialog pages get their content from
 * a DialogParameters message sent after the push is queued, and IsBusy is shared state toggled on
 * the main thread by every step.
 */
using AiForms.Dialogs;
using CommunityToolkit.Mvvm.Messaging;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Controls;
using SyveRio.Extensions;
using SyveRio.Helpers;
using SyveRio.Models;
using SyveRio.Resources;
using SyveRio.Services;
using SyveRio.Services.RequestedServices;
using SyveRio.Shared;
using RequestedServicesModel = SyveRio.Models.RequestedServicesModel;
using SyveRio.Shared.Enums;
using SyveRio.Views;
using SyveRio.Views.Contents;
using SyveRio.Views.Dialogs;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using System.Windows.Input;

namespace SyveRio.ViewModels;

public class RequestedServicesViewModel : BaseViewModel
{
	AppointmentModel appointment;
	ObservableCollection<RequestedServicesGroup> service;
	public AppointmentModel Appointment { get => appointment; set => SetProperty(ref appointment, value); }
	public ObservableCollection<RequestedServicesGroup> Services { get => service; set => SetProperty(ref service, value); }
	/// <summary>
	/// One API client serves both the initial load and the later check-in reads and posts.
	/// </summary>
	RequestedServicesAPI requestedServices = new RequestedServicesAPI();

	public RequestedServicesViewModel()
	{
		// The view starts busy and stays busy until the first Loadservices load finishes in its
		// finally block.
		Device.BeginInvokeOnMainThread(() =>
		{
			IsBusy = true;
		});
		// The handler runs once: it unregisters itself right after starting the background load,
		// so later Loadservices messages do not reload the list.
		WeakReferenceMessenger.Default.Register<Messages.Loadservices>(this, (type, args) =>
		{
			Task.Run(async () =>
			{
				Appointment = args.Value;
				try
				{
					// With no CaseVisitId, nothing is read and Services keeps its previous value,
					// though IsBusy is still cleared; there is no catch, so a failed read ends the
					// task after the finally block.
					if (Appointment.CaseVisitId != null)
						if (await requestedServices.ReadRequetsedServices(Appointment.CaseVisitId.Value) is { } results)
							if (results is List<RequestedServicesModel> result)
							{
								// Groups by group name, display text, enabled flag and message
								// together; rows of one group that differ in any of these form
								// separate groups, each of which takes only its own rows.
								this.Services = new ObservableCollection<RequestedServicesGroup>(result.GroupBy(x => new { x.Group, x.GroupDisplay, x.Enabled, x.Message }).Select(x => new RequestedServicesGroup(x.Key.Group, x.Key.GroupDisplay, x.Key.Enabled, x.Key.Message, new ObservableCollection<RequestedServicesModel>(x.ToList()))));
							}
				}
				finally
				{
					Device.BeginInvokeOnMainThread(() =>
					{
						IsBusy = false;
					});
				}
			});
			WeakReferenceMessenger.Default.Unregister<Messages.Loadservices>(this);

		});
	}
	#region Commands
	/// <summary>
	/// The getter builds a new Command each time the property is read.
	/// </summary>
	public ICommand CheckInCommand
	{
		get => new Command(async (args) =>
		{
			try
			{
				Device.BeginInvokeOnMainThread(() =>
					{
						IsBusy = true;
					});
				// Any argument that is not a group does nothing beyond toggling IsBusy.
				if (args is RequestedServicesGroup group)
				{
					ConfirmDialogView dialogView = new();
					Dictionary<string, string> data = new Dictionary<string, string>();
					// Non-pharmacy groups are judged by their own Enabled flag, while Pharmacy
					// re-reads the services from the server below.
					if (group.Group != "Pharmacy")
					{
						// For a disabled group, its Message is shown as a toast and the command
						// stops; the finally block still clears IsBusy.
						if (!group.Enabled)
						{
							MainThread.BeginInvokeOnMainThread(async () =>
							{
								Toast.Instance.Show<ToastPage>(new { Message = group.Message, Duration = 2500 });
							});
							return;
						}
						// For example, three services with confirmations "A", "" and "B" give the
						// dialog the message "A" and "B" joined by a line break.
						IEnumerable<string> confirmations = group.RequestedServices.Where(x => !string.IsNullOrEmpty(x.Confirmation)).Select(x => x.Confirmation);
						if (confirmations.Count() > 0)
						{
							data.Add("Message", string.Join("\r\n", confirmations));
							// The handler stays registered when the user cancels, so the next
							// confirmation result for this view model reaches it, until the next
							// check-in registers its own in place of it; only a BackHome result
							// leads to check-in.
							WeakReferenceMessenger.Default.Unregister<Messages.ConfirmDialog>(this);
							WeakReferenceMessenger.Default.Register<Messages.ConfirmDialog>(this, (type, result) =>
							{
								if (result.Value == PopupMessageDialogResult.Cancel)
									return;
								if (result.Value == PopupMessageDialogResult.BackHome)
									Process(group);
								WeakReferenceMessenger.Default.Unregister<Messages.ConfirmDialog>(this);
							});
							// All open modals are closed first so the confirmation dialog is the
							// only modal.
							if (Shell.Current.Navigation.ModalStack.Count > 0)
							{
								while (Shell.Current.Navigation.ModalStack.Count > 0)
									await Shell.Current.Navigation.PopModalAsync();
							}
							Device.BeginInvokeOnMainThread(async () =>
							{
								await Shell.Current.Navigation.PushModalAsync(dialogView);
							});
							// The parameters are sent right after the push is queued, without
							// waiting for the push to finish.
							WeakReferenceMessenger.Default.Send(new Messages.DialogParameters(data));
						}
						else
						{
							// With no confirmation texts, check-in starts immediately.
							Process(group);
						}

					}
					else if (group.Group == "Pharmacy")
					{
						// Requires Appointment to be set with a CaseVisitId; Value is read
						// directly.
						if (await requestedServices.ReadRequetsedServices(Appointment.CaseVisitId.Value) is { } results)
							if (results is List<RequestedServicesModel> result)
							{
								// One disabled Pharmacy row in the fresh result blocks check-in
								// and shows that row's message.
								var disabledPharmacyService = result.Where(x => x.Group == "Pharmacy" && x.Enabled == false).FirstOrDefault();
								if (disabledPharmacyService != null)
								{
									MainThread.BeginInvokeOnMainThread(async () =>
									{
										Toast.Instance.Show<ToastPage>(new { Message = disabledPharmacyService.Message, Duration = 2500 });
									});
									return;
								}
								else
								{
									Process(group);
								}
							}
					}
				}
			}
			finally
			{
				// IsBusy is cleared when the command returns, while Process keeps its own IsBusy
				// on its separate task.
				Device.BeginInvokeOnMainThread(() =>
				{
					IsBusy = false;
				});
			}
		});
	}

	/// <summary>
	/// Runs as a fire-and-forget task, so callers return before the check-in completes.
	/// </summary>
	private void Process(RequestedServicesGroup group)
	{
		Task.Run(async () =>
		{
			Device.BeginInvokeOnMainThread(() =>
				{
					IsBusy = true;
				});
			Dictionary<string, string> data = new Dictionary<string, string>();
			try
			{
				// Only the id and quantity of each service are posted.
				List<ServiceCheckIn> services = group.RequestedServices.Select(x => new ServiceCheckIn() { Id = x.ServiceId, Quantity = x.Quantity }).ToList();
				if (await requestedServices.CheckInServices(Appointment.CaseVisitId.Value, group.Group, services) is { } results)
					if (results is ServiceCheckInResponseModel result)
					{
						// Cancelled and Saved only put the message into data, and the finally
						// block shows it in a message dialog.
						if(result.Status == PaymentTransactionStatus.Cancelled || result.Status == PaymentTransactionStatus.Saved)
                        {
							data.Add("Message", result.Message);
						}
						else if (result.Status == PaymentTransactionStatus.Pending)
						{
							data.Add("Message", result.Message);

							ConfirmDialogView messageView = new();


							// The pending dialog is pushed onto the normal navigation stack,
							// unless the top page is already a ConfirmDialogView.
							if (Shell.Current.Navigation.NavigationStack.LastOrDefault()?.GetType() != typeof(ConfirmDialogView))
							{

								MainThread.BeginInvokeOnMainThread(async () =>
								{

									await Shell.Current.Navigation.PushAsync(messageView);
								});
							}
							WeakReferenceMessenger.Default.Send(new Messages.DialogParameters(data));

							GotoPayment(result.CheckIn, result.Fees, result.TransactionId, appointment.CaseVisitId.Value, services);
							// Emptying data keeps the finally block from putting a message dialog
							// over the pending dialog.
							data.Clear();
						}
					}
			}
			catch (HttpValidationException ex)
			{
				// Only the first validation error is shown, which needs Errors to hold at least
				// one entry.
				ErrorModel error = ex.Errors[0];
				data = new Dictionary<string, string>();
				data.Add("Message", error.Error);
			}
			finally
			{
				// Data holds a message only for Cancelled, Saved or a validation error; other
				// statuses or an empty response show nothing.
				if (data.Count > 0)
				{
					if (Shell.Current.Navigation.ModalStack.Count > 0)
					{
						// The pops are awaited on the main thread so the modal stack is empty
						// before the message dialog is pushed.
						await MainThread.InvokeOnMainThreadAsync(async () =>
						{
							while (Shell.Current.Navigation.ModalStack.Count > 0)
								await Shell.Current.Navigation.PopModalAsync();
						});
					}
					MessageDialogView messageView = new();
					Device.BeginInvokeOnMainThread(async () =>
					{
						await Shell.Current.Navigation.PushModalAsync(messageView);
					});
					WeakReferenceMessenger.Default.Send(new Messages.DialogParameters(data));
				}
				Device.BeginInvokeOnMainThread(() =>
				{
					IsBusy = false;
				});
			}
		});
	}


	private void GotoPayment(int checkIn,decimal fees , string transactionId, int casevisitId, List<ServiceCheckIn> services)
	{
		try
		{
			// Waits for the patient's answer on the pending dialog, in place of a handler left by a
			// dialog closed without a reply; only BackHome opens payment, and the handler
			// unregisters itself after any result.
			WeakReferenceMessenger.Default.Unregister<Messages.ConfirmDialog>(this);
			WeakReferenceMessenger.Default.Register<Messages.ConfirmDialog>(this, (type, result) =>
			{
				if (result.Value == PopupMessageDialogResult.BackHome)
				{
					// Source 1 sends a Regular payment with the service list; source 2 sends
					// neither; any other value opens no page, but the handler still unregisters.
					if (Settings.PaymentSource == 1)
					{
						navigationService.GoTo(new PaymentPage());
						WeakReferenceMessenger.Default.Send(new Messages.CheckoutPayment(new PaymentModel { CheckIn = checkIn, Fees = fees, TransacationId = transactionId, PaymentType = PaymentType.Regular, Group = "Service", Id = casevisitId, Services = services }));
					}
					else if (Settings.PaymentSource == 2)
					{
						navigationService.GoTo(new HyperPayPage());
						WeakReferenceMessenger.Default.Send(new Messages.CheckoutPayment(new PaymentModel { CheckIn = checkIn, Fees = fees, TransacationId = transactionId, Id = casevisitId, Group = "Service" }));
					}

				}
				WeakReferenceMessenger.Default.Unregister<Messages.ConfirmDialog>(this);
			});

		}
		catch
		{
		}
	}
	#endregion

}
