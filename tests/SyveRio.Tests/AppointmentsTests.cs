/*
 * Drives My appointments and My services through the app's screens as a user would, then checks
 * the result on the screen text and in the in-process server's Store. Each test signs in through
 * OpenAppointmentsAsync and finds controls by the numbered lines of the screen dump. Card cuts one
 * list item and the lines under it out of that dump, and TapInCardAsync taps a button found only
 * inside that slice, so the same button on another card is never hit. Several tests change the
 * Store's data before or during a flow to set up a case, such as moving an appointment a day on or
 * putting its time in the past.
 */
using SyveRio.Controls.CalendarControls;
using SyveRio.Views;
using System.Text.RegularExpressions;
using Xunit;

namespace SyveRio.Tests;

/// <summary>My appointments and my services: cancel, check in or join, and the services of a visit.</summary>
public class AppointmentsTests : AppTest
{
    /// <summary>Signs in <paramref name="userName"/> and opens My appointments as the medical file's tile does.</summary>
    async Task<string> OpenAppointmentsAsync(string userName = "sara")
    {
        // The password is read from the Store's seeded accounts, so any seeded user name works;
        // First throws if no account has that name.
        await SignInAsync(userName, Store.D.Accounts.First(a => a.UserName == userName).Password);
        await TapAsync("Medical file", "tab");
        // The tile's own line holds the text, but the tap is taken by the element numbered right
        // after it, hence the + 1.
        await Phone.RunAsync($"tap {Find(await Phone.ScreenAsync(), "My appointments") + 1}");
        // Waiting for either a doctor's card or the empty view lets this helper serve accounts
        // that have no appointments too.
        return await Phone.WaitForAsync(s => s.Contains("Dr.") || s.Contains("You have no"));
    }

    /// <summary>The line of the appointment with <paramref name="doctor"/> at <paramref name="time"/> and the controls under it.</summary>
    static string Card(string screen, string doctor, string time)
    {
        // Assumes one element per line, as the screen dump prints them.
        var lines = screen.Split('\n');
        // The doctor and the time must sit on the same item line. An empty doctor turns this into
        // a match on "item: " plus the time text, which the services tests use to pick a group row
        // such as Pharmacy.
        var start = Array.FindIndex(lines, l => l.Contains("item: " + doctor) && l.Contains(time));
        // The first line is always kept (i == 0), then lines are taken up to but not including the
        // next item line. If nothing matched, FindIndex gives -1, Skip(-1) skips nothing, and the
        // slice starts at the top of the screen.
        return string.Join("\n", lines.Skip(start).TakeWhile((l, i) => i == 0 || !l.Contains(" item: ")));
    }

    /// <summary>Taps the button <paramref name="text"/> inside the list item of <paramref name="doctor"/> at <paramref name="time"/>.</summary>
    async Task<string> TapInCardAsync(string doctor, string time, string text)
    {
        var card = Card(await Phone.ScreenAsync(), doctor, time);
        // Anchored to a whole line, so a button labelled "Check in" is matched only when its label
        // is exactly that; the group holds the element number to tap.
        var button = System.Text.RegularExpressions.Regex.Match(card, $@"^\s*(\d+)\s+button: {text}\s*$", System.Text.RegularExpressions.RegexOptions.Multiline);
        // The message shows the card's lines, so a failure reports what the card offered instead.
        Assert.True(button.Success, $"no '{text}' in:\n{card}");
        return await Phone.RunAsync($"tap {button.Groups[1].Value}");
    }

    /// <summary>My services of the patient's visit with Dr. Youssef Haddad, once it lists <paramref name="service"/>.</summary>
    async Task<string> OpenServicesAsync(string service, string userName = "sara", string time = "01:00 PM")
    {
        // Services visits are listed only under My services, so that list is opened first.
        await OpenAppointmentsAsync(userName);
        await TapAsync("My services");
        // An empty time matches the doctor's first item in the list.
        await TapInCardAsync("Dr. Youssef Haddad", time, "Services");
        // Waits for the named service because the visit's services load after the page opens.
        return await Phone.WaitForAsync(s => s.Contains(service));
    }

    /// <summary>Presses the back key until the screen starts with <paramref name="title"/> (a dialog may stand over the busy overlay).</summary>
    async Task BackToAsync(string title)
    {
        // Presses back at most three times: a dialog and the busy overlay under it can each need
        // one press. The loop stops as soon as the title shows, and the assert below fails the
        // test if three presses were not enough.
        for (var i = 0; i < 3 && !(await Phone.ScreenAsync()).StartsWith(title); i++)
            await Phone.RunAsync("back");
        Assert.StartsWith(title, await Phone.ScreenAsync());
    }

    /// <summary>Changes Khalid's appointment with Dr. Maha Al-Dosari to her first free time, up to the question whether to change it.</summary>
    async Task ChangeToFirstFreeTimeAsync()
    {
        // Stops at the change question without answering it, so each caller chooses OK, No or a
        // change to the data first.
        await TapInCardAsync("Dr. Maha Al-Dosari", "08:15", "Change");
        // Waits until the slot buttons have loaded; the next line takes the first one that carries
        // AM or PM.
        var screen = await Phone.WaitForAsync(s => Regex.IsMatch(s, @"button: \d\d:\d\d"));
        await Phone.RunAsync($"tap {Regex.Match(screen, @"^\s*(\d+)\s+button: \d\d:\d\d [AP]M", RegexOptions.Multiline).Groups[1].Value}");
        await TapAsync("Next", "button");
        // The family list loads after Next, so the test waits for the item before tapping it.
        await Phone.WaitForAsync(s => s.Contains("item: Khalid"));
        await TapAsync("Khalid", "item");
        await TapAsync("Confirm", "button");
        await Phone.WaitForAsync(s => s.Contains("change your"));
    }

    [Fact]
    public async Task My_appointments_show_the_buttons_each_allows_and_my_services_apart()
    {
        // Each card shows only the actions its appointment allows: a check-in, an online meeting,
        // or a cancellation for a later visit.
        var screen = await OpenAppointmentsAsync();

        Assert.Contains("Check in", Card(screen, "Dr. Reem Al-Shehri", "09:40"));
        Assert.Contains("Join the meeting", Card(screen, "Dr. Ahmed Al-Saleh", "06:20 PM"));
        var later = Card(screen, "Dr. Maha Al-Dosari", "08:15");
        Assert.Contains("Cancel appointment", later);
        Assert.DoesNotContain("Check in", later);
        // The services visit must not appear on My appointments.
        Assert.DoesNotContain("Dr. Youssef Haddad", screen);

        // The services visit appears only on My services, and the check-in visit does not appear
        // there.
        await TapAsync("My services");
        screen = await Phone.WaitForAsync(s => s.Contains("Dr. Youssef Haddad"));
        Assert.Contains("Services", Card(screen, "Dr. Youssef Haddad", "01:00 PM"));
        Assert.DoesNotContain("Dr. Reem Al-Shehri", screen);
    }

    [Fact]
    public async Task With_no_appointments_the_empty_view_offers_to_book()
    {
        var omar = Store.D.Accounts.First(a => a.UserName == "omar");
        // Marking every "Appointment"-group appointment of the account's patients as cancelled
        // empties the list without removing any records, so the app shows its empty view.
        Store.D.Appointments.Where(a => omar.Patients.Contains(a.PatientId) && a.Group == "Appointment").ToList().ForEach(a => a.Cancelled = true);

        var screen = await OpenAppointmentsAsync("omar");

        Assert.Contains("You have no appointments", screen);
        Assert.Contains("button: Appointment", screen);
    }

    [Fact]
    public async Task Added_to_the_calendar_then_cancelled_the_appointment_is_freed_and_its_event_removed()
    {
        await OpenAppointmentsAsync();
        await TapInCardAsync("Dr. Maha Al-Dosari", "08:15", "Add to calendar");
        await Phone.WaitForAsync(s => s.Contains("added to your calendar"));
        // OnUi returns a task that wraps the calendar call's own task, hence the double await.
        // Single also proves that exactly one event was added.
        Assert.Contains("Dr. Maha Al-Dosari", Assert.Single(await await Phone.OnUi(() => CalendarStore.GetEvents("1"))).Title);
        // The person's own events: on the appointment's day, at its time without a description, and naming the doctor.
        var day = Store.D.Appointments.First(a => a.Id == 3).Time.Date;
        // Three of the person's own events that look close to the appointment but must survive its
        // removal: this one is on the same day at another hour.
        await await Phone.OnUi(() => CalendarStore.CreateEvent("1", "School trip", "Khalid's class", "", day, day.AddHours(1)));
        // At 8.25 hours, that is 08:15, the appointment's own time, but without a description.
        await await Phone.OnUi(() => CalendarStore.CreateEvent("1", "Pharmacy", null, "", day.AddHours(8.25), day.AddHours(8.5)));
        // Names the doctor in its description, but falls on the next day.
        await await Phone.OnUi(() => CalendarStore.CreateEvent("1", "Thank-you card", "For Dr. Maha Al-Dosari", "", day.AddDays(1), day.AddDays(1).AddHours(1)));

        var screen = await TapInCardAsync("Dr. Maha Al-Dosari", "08:15", "Cancel appointment");
        Assert.Contains("Are you sure you want to cancel this appointment?", screen);
        await TapAsync("OK", "button");
        await Phone.WaitForAsync(s => !s.Contains("Are you sure"));

        Assert.True(Store.D.Appointments.First(a => a.Id == 3).Cancelled);
        // Only the event the app added is gone; the three own events remain, in the order they
        // were created.
        Assert.Equal(new[] { "School trip", "Pharmacy", "Thank-you card" }, (await await Phone.OnUi(() => CalendarStore.GetEvents("1"))).Select(e => e.Title));
    }

    [Fact]
    public async Task Declining_a_cancellation_keeps_it_and_a_later_one_cancels_only_its_own()
    {
        // Today's 11:00 can no longer be cancelled once its time has passed: it moves to tomorrow.
        var later = Store.D.Appointments.First(a => a.Id == 2);
        (later.Date, later.Time) = (later.Date.AddDays(1), later.Time.AddDays(1));
        // With the 11:00 moved a day on, two cancellable cards are on screen, so a cancellation
        // can land on the wrong one.
        await OpenAppointmentsAsync();

        await TapInCardAsync("Dr. Maha Al-Dosari", "08:15", "Cancel appointment");
        await TapAsync("No", "button");
        // No leaves the appointment as it was.
        Assert.False(Store.D.Appointments.First(a => a.Id == 3).Cancelled);
        // Closed with the back key, with no answer.
        await TapInCardAsync("Dr. Maha Al-Dosari", "08:15", "Cancel appointment");
        // The dialog is dismissed with the back key and gets no answer.
        await BackToAsync("== My appointments");

        // OK on this dialog must cancel only its own appointment and not the 08:15 one whose
        // dialogs were left earlier.
        await TapInCardAsync("Dr. Ahmed Al-Saleh", "11:00", "Cancel appointment");
        await TapAsync("OK", "button");
        await Phone.WaitForAsync(s => !s.Contains("Are you sure"));

        Assert.False(Store.D.Appointments.First(a => a.Id == 3).Cancelled);
        // The appointment behind the 11:00 card is the one with id 2.
        Assert.True(Store.D.Appointments.First(a => a.Id == 2).Cancelled);
    }

    [Fact]
    public async Task Checking_in_registers_the_arrival_once()
    {
        await OpenAppointmentsAsync();

        await TapInCardAsync("Dr. Reem Al-Shehri", "09:40", "Check in");
        Assert.Contains("You have checked in", await Phone.WaitForAsync(s => s.Contains("checked in")));
        // The check-in is recorded in the Store, not only shown on screen.
        Assert.True(Store.D.Appointments.First(a => a.Id == 1).CheckedIn);

        await TapAsync("OK", "button");
        // A second check-in of the same appointment gets the "already" message instead of being
        // recorded again.
        await TapInCardAsync("Dr. Reem Al-Shehri", "09:40", "Check in");
        Assert.Contains("You have already checked in", await Phone.WaitForAsync(s => s.Contains("already")));
    }

    [Fact]
    public async Task Joining_opens_the_meeting_in_the_browser()
    {
        await OpenAppointmentsAsync();

        await TapInCardAsync("Dr. Ahmed Al-Saleh", "06:20 PM", "Join the meeting");
        // Waits on the handset's events instead of the screen, since the meeting opens in the
        // browser outside the app.
        await Phone.WaitForAsync(_ => Phone.Handset.Events.Any(e => e.Contains("/meeting/4")));
        Assert.Contains(Phone.Handset.Events, e => e.StartsWith("browser") && e.Contains("/meeting/4"));
    }

    [Fact]
    public async Task A_check_in_with_fees_is_paid_at_the_gateway_and_so_completed()
    {
        await OpenAppointmentsAsync();

        await TapInCardAsync("Dr. Ahmed Al-Saleh", "11:00", "Check in");
        // This appointment has a fee, so the check-in asks for payment first.
        Assert.Contains("Please pay 150.00 SAR", await Phone.WaitForAsync(s => s.Contains("Please pay")));
        await TapAsync("OK", "button");
        Assert.IsType<HyperPayPage>(await Phone.PageAsync());
        await Phone.WaitForAsync(s => s.Contains("Return to the app"));
        // Opening the gateway page is not enough to check in; the payment has to be made first.
        Assert.False(Store.D.Appointments.First(a => a.Id == 2).CheckedIn);

        // Marks the last payment as paid in the Store, as the gateway would on success; the assert
        // also requires MarkPaid to report true.
        Assert.True(Store.MarkPaid(Store.D.Payments.Last().Id));
        await TapAsync("Return to the app", "link");
        var screen = await Phone.WaitForAsync(s => s.Contains("toast: The payment"));
        // After the gateway the app returns to My appointments and reports the payment there in a
        // toast.
        Assert.StartsWith("== My appointments", screen);
        Assert.Contains("The payment was completed successfully.", screen);
        // The check-in is completed only now that the payment is marked.
        Assert.True(Store.D.Appointments.First(a => a.Id == 2).CheckedIn);
    }

    [Fact]
    public async Task A_cancellation_closed_with_the_back_key_leaves_a_later_check_in_its_payment()
    {
        await OpenAppointmentsAsync();
        await TapInCardAsync("Dr. Maha Al-Dosari", "08:15", "Cancel appointment");
        // A cancellation dialog closed with back must leave nothing pending that a later dialog's
        // answer could trigger.
        await BackToAsync("== My appointments");

        await TapInCardAsync("Dr. Ahmed Al-Saleh", "11:00", "Check in");
        await Phone.WaitForAsync(s => s.Contains("Please pay"));
        await TapAsync("OK", "button");
        await Phone.WaitForAsync(s => s.Contains("Return to the app"));
        Assert.IsType<HyperPayPage>(await Phone.PageAsync());
        // The payment flow ran for the check-in, and the closed cancellation was not made on its
        // behalf.
        Assert.False(Store.D.Appointments.First(a => a.Id == 3).Cancelled);
    }

    [Fact]
    public async Task Rescheduling_cancels_the_old_appointment_and_books_the_new_time()
    {
        await OpenAppointmentsAsync();

        await TapInCardAsync("Dr. Maha Al-Dosari", "08:15", "Change");
        var screen = await Phone.WaitForAsync(s => Regex.IsMatch(s, @"button: \d\d:\d\d"));
        await Phone.RunAsync($"tap {Regex.Match(screen, @"^\s*(\d+)\s+button: \d\d:\d\d [AP]M", RegexOptions.Multiline).Groups[1].Value}");
        await TapAsync("Next", "button");
        await Phone.WaitForAsync(s => s.Contains("item: Khalid"));
        await TapAsync("Khalid", "item");
        await TapAsync("Confirm", "button");
        Assert.Contains("Are you sure you want to change your appointment?", await Phone.WaitForAsync(s => s.Contains("change your")));
        await TapAsync("OK", "button");
        await Phone.WaitForAsync(s => s.Contains("reminder"));
        // No to the reminder question still completes the booking and shows its success message.
        Assert.Contains("booked successfully", await TapAsync("No", "button"));

        Assert.True(Store.D.Appointments.First(a => a.Id == 3).Cancelled);
        // Exactly one open appointment of this patient with this doctor must exist, the newly
        // booked one; the old one (id 3) is cancelled.
        var booked = Assert.Single(Store.D.Appointments, a => a.DoctorId == 2 && a.PatientId == 102 && !a.Cancelled);
        // The booking is a new appointment, not the old one with its time changed.
        Assert.NotEqual(3, booked.Id);
    }

    [Fact]
    public async Task A_declined_change_is_not_made_by_a_later_cancellation()
    {
        // Today's 11:00 can no longer be cancelled once its time has passed: it moves to tomorrow.
        var later = Store.D.Appointments.First(a => a.Id == 2);
        (later.Date, later.Time) = (later.Date.AddDays(1), later.Time.AddDays(1));
        await OpenAppointmentsAsync();

        await ChangeToFirstFreeTimeAsync();
        // Declines the change at its question.
        await TapAsync("No", "button");
        await BackToAsync("== My appointments");

        await TapInCardAsync("Dr. Ahmed Al-Saleh", "11:00", "Cancel appointment");
        await TapAsync("OK", "button");
        // After the cancellation the app goes back to Home.
        await Phone.WaitForAsync(s => s.StartsWith("== SyveRio"));

        Assert.True(later.Cancelled);
        Assert.False(Store.D.Appointments.First(a => a.Id == 3).Cancelled);
        // This Single has no Cancelled filter, so it holds only if the declined change booked
        // nothing and the old appointment is the only one with this doctor.
        Assert.Single(Store.D.Appointments, a => a.DoctorId == 2 && a.PatientId == 102);
    }

    [Fact]
    public async Task A_change_whose_old_appointment_can_no_longer_be_cancelled_books_nothing()
    {
        await OpenAppointmentsAsync();

        await ChangeToFirstFreeTimeAsync();
        // Meanwhile the old appointment's time has come.
        var old = Store.D.Appointments.First(a => a.Id == 3);
        // The time is set to a minute ago between the question and its answer, so the old
        // appointment is no longer cancellable when OK is tapped.
        old.Time = DateTime.Now.AddMinutes(-1);
        await TapAsync("OK", "button");

        // The change is refused with this toast, so the old appointment stays and no new one is
        // booked.
        Assert.Contains("toast: This appointment can no longer be cancelled", await Phone.WaitForAsync(s => s.Contains("toast:")));
        Assert.False(old.Cancelled);
        Assert.Single(Store.D.Appointments, a => a.DoctorId == 2 && a.PatientId == 102);
    }

    [Fact]
    public async Task Requested_services_are_checked_in_by_group()
    {
        await OpenServicesAsync("Atorvastatin");

        // An empty doctor makes Card match the first item line that holds "Pharmacy", that is the
        // Pharmacy group's row.
        await TapInCardAsync("", "Pharmacy", "Check in");
        Assert.Contains("Your request is saved", await Phone.WaitForAsync(s => s.Contains("saved")));
        // The Pharmacy group is checked in without payment and its service turns Confirmed.
        Assert.Equal("Confirmed", Store.D.Services.First(s => s.ServiceName == "Atorvastatin 20 mg").State);
    }

    [Fact]
    public async Task A_service_that_needs_confirming_asks_first_then_goes_on_to_pay()
    {
        await OpenServicesAsync("Chest X-ray");

        await TapInCardAsync("", "Radiology", "Check in");
        // The Radiology group first asks for the insurer's approval, and only after OK does it ask
        // for payment.
        Assert.Contains("needs your insurer's approval", await Phone.WaitForAsync(s => s.Contains("insurer")));
        await TapAsync("OK", "button");
        Assert.Contains("Please pay 150.00 SAR for the requested services", await Phone.WaitForAsync(s => s.Contains("Please pay")));
        // Asking for payment does not confirm the service; it stays Pending until paid.
        Assert.Equal("Pending", Store.D.Services.First(s => s.ServiceName == "Chest X-ray").State);
    }

    [Fact]
    public async Task A_confirmation_closed_with_the_back_key_leaves_later_check_ins_their_own_answers()
    {
        await OpenServicesAsync("Chest X-ray");

        await TapInCardAsync("", "Radiology", "Check in");
        await Phone.WaitForAsync(s => s.Contains("insurer"));
        // The first confirmation is closed with back, then a second check-in of the same group
        // must ask its own question again.
        await BackToAsync("== Services");
        await TapInCardAsync("", "Radiology", "Check in");
        Assert.Contains("insurer's approval", await Phone.WaitForAsync(s => s.Contains("insurer")));
        await BackToAsync("== Services");

        await TapInCardAsync("", "Laboratory", "Check in");
        // The Laboratory group's own fee, not the Radiology one, is asked for.
        await Phone.WaitForAsync(s => s.Contains("Please pay 200.00 SAR"));
        await TapAsync("OK", "button");
        await Phone.WaitForAsync(s => s.Contains("Return to the app"));
        Assert.IsType<HyperPayPage>(await Phone.PageAsync());
        // Neither closed confirmation was carried into the Laboratory check-in, so the X-ray is
        // still Requested.
        Assert.Equal("Requested", Store.D.Services.First(s => s.ServiceName == "Chest X-ray").State);
    }

    [Fact]
    public async Task Rows_of_a_group_that_differ_in_being_enabled_are_each_shown_once()
    {
        var lipid = Store.D.Services.First(s => s.ServiceName == "Lipid profile");
        (lipid.Enabled, lipid.Message) = (false, "The lipid profile waits for the doctor's approval");
        var screen = await OpenServicesAsync("Complete blood count");

        // The Laboratory group shows as two items, one for each enabled state.
        Assert.Equal(2, Regex.Matches(screen, @"item: .*\| Laboratory \|").Count);
        // Each service is listed once, in its own row and not in both.
        Assert.Single(Regex.Matches(screen, "Lipid profile"));
        Assert.Single(Regex.Matches(screen, "Complete blood count"));
    }

    [Fact]
    public async Task A_closed_group_is_not_checked_in_and_says_why()
    {
        // For this account an empty time matches its first visit with the doctor.
        await OpenServicesAsync("Aspirin", "omar", "");
        await TapInCardAsync("", "Pharmacy", "Check in");
        // The closed group answers with a toast that names the group and the reason.
        Assert.Contains("wait for the doctor's approval", await Phone.WaitForAsync(s => s.Contains("toast: Pharmacy")));
        // Nothing was sent for the closed group, so its service stays Requested.
        Assert.Equal("Requested", Store.D.Services.First(s => s.ServiceName == "Aspirin 81 mg").State);
    }
}
