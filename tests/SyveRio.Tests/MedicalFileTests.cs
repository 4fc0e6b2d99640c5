/*
 * Exercises the medical file tab through the phone harness: vital-signs cards, record lists by
 * tile with a member filter, record details, PDF sharing, the AI explanation, lab result history
 * with its chart, and medications. OpenMedicalFileAsync, OpenTileAsync and OpenRecordAsync build
 * on one another and each signs in anew, so a test calls only one of them. Several tests edit the
 * in-memory store before opening a screen, to set up an edge case. Some read past the screen text
 * into the handset's event log, the app's cache folder or the live chart control on the UI thread.
 */
using Microcharts;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using SyveRio.Controls;
using Xunit;

namespace SyveRio.Tests;

/// <summary>
/// The medical file: the members' vital-signs cards, records by type and their details, sharing a record as PDF,
/// the AI's explanation, lab charts and medications, each opened from the medical file's tiles.
/// </summary>
public class MedicalFileTests : AppTest
{
    /// <summary>Signs in as sara (three patients) and opens the medical file tab.</summary>
    async Task<string> OpenMedicalFileAsync()
    {
        await SignInAsync();
        return await TapAsync("Medical file", "tab");
    }

    /// <summary>Taps the icon of the medical file's tile named <paramref name="tile"/>.</summary>
    async Task<string> OpenTileAsync(string tile)
    {
        var screen = await OpenMedicalFileAsync();
        // Find gives the index of the tile's label, and the next index is the tile's icon.
        return await Phone.RunAsync($"tap {Find(screen, tile, "item") + 1}");
    }

    async Task<string> OpenRecordAsync(string tile, string record)
    {
        await OpenTileAsync(tile);
        // The list loads after the tile opens, so the wait is on the record's text.
        var list = await Phone.WaitForAsync(s => s.Contains(record));
        await Phone.RunAsync($"tap {Find(list, record, "item")}");
        // The details page is ready once its AI button shows.
        return await Phone.WaitForAsync(s => s.Contains("Explain Using AI"));
    }

    [Fact]
    public async Task The_medical_file_shows_the_members_vital_signs_card()
    {
        await OpenMedicalFileAsync();
        var screen = await Phone.WaitForAsync(s => s.Contains("Sara Al-Harbi |"));

        // The card reads name, blood group, weight and height.
        Assert.Contains("item: Sara Al-Harbi | O+ | 70.2 | 1.64", screen);
    }

    [Fact]
    public async Task Records_of_a_type_are_listed_for_the_family_and_filtered_by_member()
    {
        await OpenTileAsync("Laboratory");
        var screen = await Phone.WaitForAsync(s => s.Contains("HbA1c, fasting glucose"));
        Assert.Contains("Sara Al-Harbi", screen);

        // Tapping a member narrows the list to that member's records, and the lab record belongs
        // to someone else.
        await TapAsync("Khalid", "item");
        screen = await Phone.WaitForAsync(s => !s.Contains("HbA1c, fasting glucose"));
        Assert.DoesNotContain("HbA1c, fasting glucose", screen);
        // All family brings the full list back.
        await TapAsync("All family", "button");
        screen = await Phone.WaitForAsync(s => s.Contains("HbA1c, fasting glucose"));
        Assert.Contains("HbA1c, fasting glucose", screen);
    }

    [Fact]
    public async Task A_vision_measurement_shows_its_results()
    {
        var screen = await OpenRecordAsync("Vision measurement", "Vision measurement |");

        // Vision results render in a web view, so only that line of the screen is checked.
        Assert.Contains("Right eye 6/6, left eye 6/9", screen.Split('\n').Single(l => l.Contains("web:")));
    }

    [Fact]
    public async Task A_records_details_show_its_date_as_the_list_does()
    {
        var screen = await OpenRecordAsync("Laboratory", "HbA1c, fasting glucose");

        // The expected date is formatted from the store's visit in the same long form the list
        // uses.
        Assert.Contains($"label: {Store.D.Visits.Single(v => v.VisitId == "L1001").VisitDate:dddd, MMM dd, yyyy}\n", screen);
    }

    [Fact]
    public async Task A_record_without_details_stays_in_the_list_with_a_message()
    {
        // An empty report leaves the record with no details to show.
        Store.D.Visits.Single(v => v.VisitId == "L1001").Report = "";
        await OpenTileAsync("Laboratory");
        var list = await Phone.WaitForAsync(s => s.Contains("HbA1c, fasting glucose"));

        await Phone.RunAsync($"tap {Find(list, "HbA1c, fasting glucose", "item")}");
        var screen = await Phone.WaitForAsync(s => s.Contains("toast:"));

        Assert.Contains("toast: Something went wrong", screen);
        // The app stays on the list instead of opening an empty details page.
        Assert.DoesNotContain("Explain Using AI", screen);
    }

    [Fact]
    public async Task Sharing_a_record_saves_its_report_as_pdf_and_hands_it_to_share()
    {
        var screen = await OpenRecordAsync("Laboratory", "HbA1c, fasting glucose");

        // The share button is the unlabeled button on the details page.
        await Phone.RunAsync($"tap {Find(screen, "", "button")}");

        // The report is written to the app's cache folder, named after the visit id.
        var path = Path.Combine(DataFolder, "cache", "L1001.pdf");
        Assert.Contains(Phone.Handset.Events, e => e.Contains(path));
        // A PDF file begins with the %PDF header.
        Assert.StartsWith("%PDF", File.ReadAllText(path));
    }

    [Fact]
    public async Task An_emergency_visit_is_not_shared()
    {
        await OpenTileAsync("Emergency");
        var list = await Phone.WaitForAsync(s => s.Contains("Emergency visit"));

        // The element after a list item is its share control, tapped straight from the list.
        await Phone.RunAsync($"tap {Find(list, "Emergency visit", "item") + 1}");
        var screen = await Phone.WaitForAsync(s => s.Contains("toast:"));

        Assert.Contains("toast: The file cannot be shared", screen);
    }

    [Fact]
    public async Task A_record_kind_without_a_report_is_not_shared_and_leaves_no_loading_screen()
    {
        await OpenTileAsync("Vision measurement");
        var list = await Phone.WaitForAsync(s => s.Contains("Vision measurement |"));

        // The list title still on screen and no share event together show that no loading screen
        // was left open.
        await Phone.RunAsync($"tap {Find(list, "Vision measurement |", "item") + 1}");
        var screen = await Phone.WaitForAsync(s => s.StartsWith("== Vision measurement"));

        Assert.StartsWith("== Vision measurement", screen);
        Assert.DoesNotContain(Phone.Handset.Events, e => e.StartsWith("share:"));
    }

    [Fact]
    public async Task Records_that_failed_to_load_are_filtered_without_an_error()
    {
        var screen = await OpenMedicalFileAsync();
        // With the sessions cleared, the records request fails and the app shows a toast.
        lock (Store.Lock)
            Store.Tokens.Clear();
        await Phone.RunAsync($"tap {Find(screen, "Laboratory", "item") + 1}");
        await Phone.WaitForAsync(s => s.Contains("toast:"));

        // Filtering a list that never loaded must not throw.
        await TapAsync("Khalid", "item");

        // The handset logs unhandled exceptions as events.
        Assert.DoesNotContain(Phone.Handset.Events, e => e.Contains("unhandled exception"));
    }

    [Fact]
    public async Task The_AI_explains_a_report_and_offers_booking_with_its_doctor()
    {
        var screen = await OpenRecordAsync("Laboratory", "HbA1c, fasting glucose");

        await TapAsync("Explain Using AI");
        // When the record's doctor is known, the answer ends with an offer to book.
        screen = await Phone.WaitForAsync(s => s.Contains("Do you want to book"));

        Assert.Contains("Stand-in answer: the text has", screen);
        // The answer names the record's patient.
        Assert.Contains("Patient: Sara Al-Harbi", screen);
    }

    [Fact]
    public async Task The_AI_offers_no_booking_when_the_doctor_is_not_known()
    {
        // No doctor in the store has id 999.
        Store.D.Visits.Single(v => v.VisitId == "L1001").DoctorId = 999;
        await OpenRecordAsync("Laboratory", "HbA1c, fasting glucose");

        await TapAsync("قراءة بواسطة الذكاء الإصطناعي");
        var screen = await Phone.WaitForAsync(s => s.Contains("إجابة بديلة"));

        // No booking question appears in the answer.
        Assert.DoesNotContain("هل ترغب بحجز موعد", screen);
    }

    [Fact]
    public async Task A_lab_tests_history_shows_newest_first_and_charts_oldest_first()
    {
        var screen = await OpenTileAsync("Lab results");
        // The picker is set by typing the test's name into it.
        await Phone.RunAsync($"type {Find(screen, "Select a test", "picker")} Fasting glucose (mg/dL)");
        screen = await Phone.WaitForAsync(s => s.Contains("| 70-100"));

        // The value is the third pipe-separated cell of each result row.
        var results = screen.Split('\n').Where(l => l.Contains("| 70-100")).Select(l => l.Split(" | ")[2]).ToList();
        // Rows run newest first, so 108 is the latest result.
        Assert.Equal(new[] { "108", "131", "124", "112" }, results);
        var page = await Phone.PageAsync();
        var chart = await Phone.OnUi(() => ChartOf(page));
        // The chart holds the same four values oldest first, the reverse of the list.
        Assert.Equal(new[] { 112f, 124f, 131f, 108f }, chart.Entries.Select(e => e.Value));
    }

    [Fact]
    public async Task A_result_that_is_not_a_number_leaves_the_history_without_a_chart()
    {
        // The first detail row gets a result that is not a number.
        Store.D.LabResults.First(l => l.Test == "Fasting glucose (mg/dL)").LabResultDetails[0].Result = "haemolysed";
        var screen = await OpenTileAsync("Lab results");
        await Phone.RunAsync($"type {Find(screen, "Select a test", "picker")} Fasting glucose (mg/dL)");

        Assert.Contains("haemolysed", await Phone.WaitForAsync(s => s.Contains("haemolysed")));
        var page = await Phone.PageAsync();
        // One value that cannot be parsed leaves no chart at all, though its row still shows.
        Assert.Null(await Phone.OnUi(() => ChartOf(page)));
    }

    /// <summary>
    /// Single throws unless the page holds exactly one ChartView, and the returned Chart is null
    /// when none was set.
    /// </summary>
    static Chart ChartOf(Page page) => ((ContentPage)page).Content.GetVisualTreeDescendants().OfType<ChartView>().Single().Chart;

    [Fact]
    public async Task The_familys_medications_are_listed_and_filtered_by_member()
    {
        await OpenTileAsync("Medications");
        var screen = await Phone.WaitForAsync(s => s.Contains("Amoxicillin"));
        Assert.Contains("Metformin 500 mg tablet", screen);

        // Filtering on this member keeps that member's medications and drops another member's.
        await TapAsync("Lina", "item");
        screen = await Phone.WaitForAsync(s => !s.Contains("Metformin"));

        Assert.Contains("Amoxicillin", screen);
        Assert.DoesNotContain("Metformin", screen);
    }
}
