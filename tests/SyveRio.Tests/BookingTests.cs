/*
 * Walks the doctor search and booking flows through the app's screens and checks what ends up in
 * the in-process server's Store. SignedInHomeAsync signs in and then restarts the app on the same
 * data folder, so the booking tests begin from a remembered sign-in. FirstSlotAsync takes the
 * booking detail page's first free time and taps Next, and ConfirmAsync goes on from there to pick
 * a patient and confirm; the callers then answer the reminder question. Some tests break into a
 * flow on purpose, by staying a guest, stopping the server or adding a family member, and check
 * that the booking carries on or books nothing.
 */
using SyveRio.Controls.CalendarControls;
using Xunit;

namespace SyveRio.Tests;

/// <summary>Doctors and booking: find a doctor, book (also virtually and the nearest slot), my doctors' favourites.</summary>
public class BookingTests : AppTest
{
    /// <summary>Signed in as sara, the app opened again: it starts signed in on Home.</summary>
    async Task<string> SignedInHomeAsync()
    {
        await SignInAsync();
        // The restart keeps the data folder, so the app has to come back already signed in.
        await StartPhoneAsync();
        // Waits for Home's content, since the restarted app first has to load it.
        return await Phone.WaitForAsync(s => s.Contains("Book an appointment"));
    }

    /// <summary>On the booking detail page: the first free time, then Next.</summary>
    async Task<string> FirstSlotAsync()
    {
        var screen = await Phone.WaitForAsync(s => s.Contains("button: Next"));
        // The first slot button whose time carries AM or PM.
        var slot = System.Text.RegularExpressions.Regex.Match(screen, @"^\s*(\d+)\s+button: \d\d:\d\d [AP]M", System.Text.RegularExpressions.RegexOptions.Multiline);
        await Phone.RunAsync($"tap {slot.Groups[1].Value}");
        // Returns the screen after Next: the confirmation page when signed in, or Login for a
        // guest.
        return await TapAsync("Next", "button");
    }

    /// <summary>From the booking detail page: the first free time, then the patient on the confirmation page.</summary>
    async Task<string> ConfirmAsync(string patient)
    {
        await FirstSlotAsync();
        await Phone.WaitForAsync(s => s.Contains("Who is the patient?"));
        // The patient is chosen from the family items on the confirmation page before confirming.
        await TapAsync(patient, "item");
        return await TapAsync("Confirm", "button");
    }

    [Fact]
    public async Task Finding_a_doctor_by_name_words_and_opening_the_profile()
    {
        await HomeAsync();
        // A query of two words, one from the doctor's name and one from the title, keeps that
        // doctor and drops the other.
        await TapAsync("Find a doctor", "tap");
        await TypeAsync(1, "haddad consultant");
        // The other doctor's absence shows that the filter has been applied.
        var screen = await Phone.WaitForAsync(s => !s.Contains("Al-Saleh"));
        Assert.Contains("Dr. Youssef Haddad", screen);
        Assert.DoesNotContain("Dr. Ahmed Al-Saleh", screen);

        await TapAsync("Dr. Youssef Haddad", "item");
        screen = await TapAsync("Doctor information", "tap");
        // The profile shows each detail as its name and content separated by " | "; the first one
        // is checked.
        var about = Store.D.Doctors.Single(d => d.Id == 3).About[0];
        Assert.Contains($"{about.DetailsName} | {about.Content}", screen);
    }

    [Fact]
    public async Task A_search_after_picking_a_doctor_among_all_doctors_still_looks_among_all()
    {
        await HomeAsync();
        await TapAsync("Book an appointment", "tap");
        await TapAsync("King Fahad", "tap");
        await TapAsync("Dr. Youssef Haddad", "item");
        await Phone.WaitForAsync(s => s.Contains("button: Next"));
        // Back from the booking detail page to the doctor list that was reached among all doctors.
        await Phone.RunAsync("back");
        await TypeAsync(1, "ahmed");
        var screen = await Phone.WaitForAsync(s => s.Contains("Dr. Ahmed Al-Saleh"));

        Assert.Contains("item: Dr. Ahmed Al-Saleh", screen);
        // The new search still looks among all doctors instead of staying on the doctor picked
        // before.
        Assert.DoesNotContain("Dr. Youssef Haddad", screen);
    }

    [Fact]
    public async Task A_date_picked_after_paging_past_the_schedule_shows_its_slots()
    {
        await HomeAsync();
        await TapAsync("Book an appointment", "tap");
        await TapAsync("King Fahad", "tap");
        await TapAsync("Dr. Youssef Haddad", "item");
        // An empty text matches any line, so this is the first date element on the page.
        var date = Find(await Phone.WaitForAsync(s => s.Contains("button: Next")), "", "date");
        // Day lines are formatted with the invariant culture, the same way the screen prints them.
        string Day(int days) => "item: " + DateTime.Today.AddDays(days).ToString("ddd dd MMMM", System.Globalization.CultureInfo.InvariantCulture);
        // The arrow after the date pages on: the doctor's days up to 12 come next, then none.
        await Phone.RunAsync($"tap {date + 1}");
        await Phone.WaitForAsync(s => s.Contains(Day(12)));
        await Phone.RunAsync($"tap {date + 1}");
        // The second page past the schedule has no day items at all.
        await Phone.WaitForAsync(s => !s.Contains("item:"));
        // Types the date in yyyy-MM-dd form into the date element.
        await Phone.RunAsync($"type {date} {DateTime.Today.AddDays(1):yyyy-MM-dd}");
        var screen = await Phone.WaitForAsync(s => s.Contains(Day(1)));

        Assert.Contains(Day(1), screen);
    }

    [Fact]
    public async Task Booking_a_free_slot_takes_it_on_the_server()
    {
        await SignedInHomeAsync();
        await TapAsync("Book an appointment", "tap");
        await TapAsync("King Fahad", "tap");
        await TapAsync("Dr. Youssef Haddad", "item");
        await ConfirmAsync("Khalid");
        await Phone.WaitForAsync(s => s.Contains("reminder"));
        var screen = await TapAsync("No", "button");

        Assert.Contains("booked successfully", screen);
        // The booking is on the server as an open appointment of this patient with this doctor.
        var booked = Assert.Single(Store.D.Appointments, a => a.PatientId == 102 && a.DoctorId == 3 && !a.Cancelled);
        // The booking carries the branch picked on the way, checked by its id in the Store.
        Assert.Equal(11, booked.BranchId);
    }

    [Fact]
    public async Task A_refused_booking_shows_the_servers_reason_and_books_nothing()
    {
        await SignedInHomeAsync();
        // The count taken before the attempt shows below that the refused booking added no
        // appointment.
        var before = Store.D.Appointments.Count;
        await TapAsync("Book an appointment", "tap");
        await TapAsync("King Fahad", "tap");
        await TapAsync("Dr. Youssef Haddad", "item");
        // Sara already sees this doctor today.
        await ConfirmAsync("Sara");
        var screen = await Phone.WaitForAsync(s => s.Contains("toast:"));

        Assert.Contains("toast: The patient already has an appointment with this doctor on this day", screen);
        // A refusal leaves the Store's appointments unchanged.
        Assert.Equal(before, Store.D.Appointments.Count);
    }

    [Fact]
    public async Task The_confirmation_shows_the_doctor_and_time_also_when_the_reasons_cannot_be_read()
    {
        await SignedInHomeAsync();
        await TapAsync("Book an appointment", "tap");
        await TapAsync("King Fahad", "tap");
        await TapAsync("Dr. Youssef Haddad", "item");
        await Phone.WaitForAsync(s => s.Contains("button: Next"));
        // The server is out of reach when the confirmation opens.
        await Server.StopAsync();
        await FirstSlotAsync();

        // The doctor and branch still show from what the app already holds, even though the
        // reasons could not be loaded.
        var screen = await Phone.WaitForAsync(s => s.Contains("Who is the patient?") && s.Contains("Dr. Youssef Haddad"));
        Assert.Contains("King Fahad", screen);
    }

    [Fact]
    public async Task A_guest_who_picks_a_slot_books_it_after_signing_in()
    {
        await HomeAsync();
        await TapAsync("Book an appointment", "tap");
        await TapAsync("King Fahad", "tap");
        await TapAsync("Dr. Youssef Haddad", "item");
        // A guest who picks a slot is sent to Login.
        Assert.StartsWith("== Login", await FirstSlotAsync());
        await LoginAsync();
        // Signed in, the booking resumes on the confirmation page with the family to choose from.
        await Phone.WaitForAsync(s => s.Contains("Who is the patient?") && s.Contains("Khalid"));
        await TapAsync("Khalid", "item");
        await TapAsync("Confirm", "button");
        await Phone.WaitForAsync(s => s.Contains("reminder"));
        await TapAsync("No", "button");

        Assert.Single(Store.D.Appointments, a => a.PatientId == 102 && a.DoctorId == 3 && !a.Cancelled);
    }

    [Fact]
    public async Task A_family_member_added_from_the_confirmation_page_is_offered_there_and_booked()
    {
        await SignedInHomeAsync();
        await TapAsync("Book an appointment", "tap");
        await TapAsync("King Fahad", "tap");
        await TapAsync("Dr. Youssef Haddad", "item");
        await FirstSlotAsync();
        var screen = await Phone.WaitForAsync(s => s.Contains("Who is the patient?") && s.Contains("Khalid"));
        // The add icon beside "Who is the patient?".
        await Phone.RunAsync($"tap {Find(screen, "Who is the patient?") + 1}");
        await TypeAsync(1, "0501112233");
        await TypeAsync(2, "1034567899");
        await TapAsync("Next", "button");
        await Phone.WaitForAsync(s => s.Contains("== Verify code"));
        // The verification code is taken from the last entry in the Store's Texts.
        await TypeAsync(1, Store.Texts.Last().Code);
        await TapAsync("Next", "button");
        await Phone.WaitForAsync(s => s.Contains("== Register"));
        await TapAsync("Register", "button");
        // Once registered, the new family member is offered in the patient list of the same
        // confirmation page.
        await Phone.WaitForAsync(s => s.Contains("item: Fahad"));
        await TapAsync("Fahad", "item");
        await TapAsync("Confirm", "button");
        await Phone.WaitForAsync(s => s.Contains("reminder"));
        await TapAsync("No", "button");

        // The new family member is the patient of the booking.
        Assert.Single(Store.D.Appointments, a => a.PatientId == 301 && a.DoctorId == 3 && !a.Cancelled);
    }

    [Fact]
    public async Task A_guest_who_picks_one_of_my_doctors_gets_the_doctors_booking_page_after_signing_in()
    {
        await HomeAsync();
        await TapAsync("Services", "tab");
        await TapAsync("My doctors", "item");
        await Phone.WaitForAsync(s => s.Contains("Dr. Faisal Al-Mutairi"));
        await TapAsync("Dr. Faisal Al-Mutairi", "item");
        // As a guest the doctor's tap opened Login; signing in carries the picked doctor on to the
        // booking page.
        await LoginAsync();

        var screen = await Phone.WaitForAsync(s => s.Contains("button: Next"));
        Assert.StartsWith("== Book an appointment", screen);
        Assert.Contains("label: Dr. Faisal Al-Mutairi", screen);
        // The slots are the ones of the doctor picked as a guest.
        Assert.Contains("04:00 PM", screen);
    }

    [Fact]
    public async Task One_of_my_doctors_who_also_consults_virtually_is_booked_at_the_branch()
    {
        await SignInAsync("omar", "Omar@2026");
        await TapAsync("Services", "tab");
        await TapAsync("My doctors", "item");
        await Phone.WaitForAsync(s => s.Contains("Dr. Reem Al-Shehri"));
        await TapAsync("Dr. Reem Al-Shehri", "item");

        // Her King Abdullah mornings, not her virtual evenings.
        var screen = await Phone.WaitForAsync(s => System.Text.RegularExpressions.Regex.IsMatch(s, @"button: \d\d:\d\d [AP]M"));
        // The doctor's branch slots show and her virtual slots do not, since she was picked from
        // My doctors for a branch visit.
        Assert.Contains("09:00 AM", screen);
        Assert.DoesNotContain("04:00 PM", screen);
    }

    [Fact]
    public async Task A_radiology_section_leads_to_the_contact_form()
    {
        await SignedInHomeAsync();
        await TapAsync("Book an appointment", "tap");
        await TapAsync("King Fahad", "tap");
        await TapAsync("Radiology", "item");
        await TapAsync("X-Ray", "item");
        // Waits until the screen has left the booking pages.
        var screen = await Phone.WaitForAsync(s => !s.StartsWith("== Book"));

        Assert.StartsWith("== Suggestions and complaints", screen);
        Assert.Contains("X-Ray", screen);
        // The contact form opens with the section filled in and without an error.
        Assert.DoesNotContain("Something went wrong", screen);
    }

    [Fact]
    public async Task Booking_a_virtual_consultation()
    {
        await SignedInHomeAsync();
        await TapAsync("Virtual consultation", "tap");
        await TapAsync("Dr. Reem Al-Shehri", "item");
        await ConfirmAsync("Khalid");
        await Phone.WaitForAsync(s => s.Contains("reminder"));
        // OK to the reminder question adds the visit to the phone's calendar.
        await TapAsync("OK", "button");
        await Phone.WaitForAsync(s => s.Contains("added to your calendar"));

        // A virtual booking is stored with its own branch id in the Store.
        Assert.Single(Store.D.Appointments, a => a.PatientId == 102 && a.DoctorId == 4 && a.BranchId == 10 && !a.Cancelled);
        // Exactly one calendar event was added, naming the doctor.
        Assert.Contains("Dr. Reem Al-Shehri", Assert.Single(await await Phone.OnUi(() => CalendarStore.GetEvents("1"))).Title);
    }

    [Fact]
    public async Task Booking_the_nearest_free_slot_of_a_specialty()
    {
        await SignedInHomeAsync();
        await TapAsync("Nearest appointment", "tap");
        // The specialty's icon is what takes the tap.
        await Phone.RunAsync($"tap {Find(await Phone.ScreenAsync(), "Pediatrics", "item") + 1}");
        await Phone.WaitForAsync(s => s.Contains("Dr. Faisal Al-Mutairi") || s.Contains("Dr. Maha Al-Dosari"));
        // "Dr. " matches the first doctor item offered, whichever of the two doctors it is.
        await TapAsync("Dr. ", "item");
        await Phone.WaitForAsync(s => s.Contains("Who is the patient?"));
        await TapAsync("Lina", "item");
        await TapAsync("Confirm", "button");
        await Phone.WaitForAsync(s => s.Contains("reminder"));
        await TapAsync("No", "button");

        // The check is on patient and specialty, since either doctor may have been picked.
        Assert.Single(Store.D.Appointments, a => a.PatientId == 103 && a.SpecialtyId == 2 && !a.Cancelled);
    }

    [Fact]
    public async Task Unmarking_and_marking_a_favourite_doctor()
    {
        await SignedInHomeAsync();
        await TapAsync("Services", "tab");
        await TapAsync("My doctors", "item");
        var sara = Store.D.Accounts.Single(a => a.UserName == "sara");
        // Sara's favourite is the only one her list shows.
        var screen = await Phone.WaitForAsync(s => s.Contains("Dr. Maha Al-Dosari"));
        Assert.DoesNotContain("Dr. Youssef Haddad", screen);
        // The heart is the element numbered right after the doctor's item.
        var heart = Find(screen, "Dr. Maha Al-Dosari", "item") + 1;
        // Keeps the heart's whole line in its marked state; the screen prints element numbers
        // right-aligned to width 3 and followed by a space.
        var marked = screen.Split('\n').Single(l => l.StartsWith($"{heart,3} "));

        await Phone.RunAsync($"tap {heart}");
        // Waits until both the Store and the screen show the unmarking, since the change must
        // reach the server and the view.
        screen = await Phone.WaitForAsync(s => !sara.Favorites.Contains(2) && !s.Contains(marked));
        Assert.DoesNotContain(2, sara.Favorites);
        Assert.DoesNotContain(marked, screen);
        // Tapping the same heart again marks the doctor once more, in the Store and on screen.
        await Phone.RunAsync($"tap {heart}");
        screen = await Phone.WaitForAsync(s => sara.Favorites.Contains(2) && s.Contains(marked));
        Assert.Contains(2, sara.Favorites);
        Assert.Contains(marked, screen);
    }
}
