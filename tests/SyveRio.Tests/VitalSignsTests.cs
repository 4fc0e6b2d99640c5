/*
 * Exercises the vital-signs screens through a simulated phone. Each test opens "Monitor vital
 * signs", picks a category, and checks three things: the rendered text and toasts, the chart
 * values read from the page's view model, and the rows in Store. Store is read under Store.Lock.
 * Expected values such as 128/82, patient 5101 and a count of 11 vitals depend on data already in
 * Store when each test starts.
 */
using SyveRio.Api;
using SyveRio.Resources;
using SyveRio.ViewModels;
using Xunit;

namespace SyveRio.Tests;

public class VitalSignsTests : MedicalFileTest
{
    /// <summary>
    /// Taps "+", types each value into fields numbered from 1, then taps OK and returns the screen
    /// text. An empty string still occupies its field, so ("150", "", "After a walk") leaves field
    /// 2 blank.
    /// </summary>
    async Task<string> AddAsync(params string[] values)
    {
        await TapAsync("+", "button");
        for (var i = 0; i < values.Length; i++)
            await TypeAsync(i + 1, values[i]);
        return await TapAsync("OK", "button");
    }

    [Fact]
    public async Task BloodPressureAsListAndTwoLineChartAnotherMemberReloads()
    {
        await OpenAsync("Monitor vital signs");
        await TapAsync("Blood pressure");
        var screen = await Phone.WaitForAsync(s => s.Contains("Systolic blood pressure: 128"));
        Assert.Contains("Systolic blood pressure: 128", screen);
        Assert.Contains("Diastolic blood pressure: 82", screen);
        Assert.DoesNotContain("Weight", screen);
        // MultiLineEntires holds one series per line, so [[128], [82]] means systolic and
        // diastolic each have a single point.
        var chart = ((TrackMoniterVitalSignsViewModel)(await Phone.PageAsync())!.BindingContext).MultiLinesChart;
        Assert.Equal([[128f], [82f]], chart.MultiLineEntires.Select(l => l.Select(e => e.Value)));

        // Switching to another member reloads the list; that member has no readings, so only the
        // empty-data toast shows.
        await TapAsync("Khalid", "item");
        screen = await Phone.WaitForAsync(s => s.Contains("toast:"));
        Assert.DoesNotContain("blood pressure:", screen);
        Assert.Contains("toast: No data available to display at the moment.", screen);
    }

    [Fact]
    public async Task ReadingsWithoutValueAreChartedAsZero()
    {
        // Both added readings have no Value and are dated ten days back; each must be charted as 0
        // rather than dropped.
        Store.D.Vitals.Add(new Vital { Seq = 12, PatientSeq = 5101, VitalCode = 4520, VitalDescription = "Systolic blood pressure", InsertedOn = Store.Now.AddDays(-10) });
        Store.D.Vitals.Add(new Vital { Seq = 13, PatientSeq = 5101, VitalCode = 1685, VitalDescription = "Weight", InsertedOn = Store.Now.AddDays(-10) });
        await OpenAsync("Monitor vital signs");
        await TapAsync("Blood pressure");
        await Phone.WaitForAsync(s => s.Contains("Systolic blood pressure: 128"));
        var chart = ((TrackMoniterVitalSignsViewModel)(await Phone.PageAsync())!.BindingContext).MultiLinesChart;
        // The valueless systolic reading precedes 128, giving [0, 128], while diastolic is
        // unchanged.
        Assert.Equal([[0f, 128f], [82f]], chart.MultiLineEntires.Select(l => l.Select(e => e.Value)));

        await Phone.RunAsync("back");
        await TapAsync("Weight");
        await Phone.WaitForAsync(s => s.Contains("Weight: 70.2"));
        var line = ((TrackMoniterVitalSignsViewModel)(await Phone.PageAsync())!.BindingContext).LineChart;
        // The valueless weight appears as 0 among the existing 71.5 and 70.2 points.
        Assert.Equal([71.5f, 0f, 70.2f], line.Entries.Select(e => e.Value));
    }

    [Fact]
    public async Task AddBloodPressureWithNoteShowsAdviceAndTheReading()
    {
        await OpenAsync("Monitor vital signs");
        await TapAsync("Blood pressure");
        // The blank diastolic field fails validation, so OK returns the form with the
        // required-field error instead of saving.
        var screen = await AddAsync("150", "", "After a walk");
        Assert.Contains("picker: Sara: Sara", screen);
        Assert.Contains(string.Format(Errors.RequiredField, Display.Value, 20), screen);
        await TypeAsync(2, "95");
        await TapAsync("OK", "button");

        screen = await Phone.WaitForAsync(s => s.Contains("After a walk"));
        Assert.Contains("Systolic blood pressure: 150.0", screen);
        Assert.Contains("Diastolic blood pressure: 95.0", screen);
        Assert.Contains("toast: Diastolic blood pressure is high", screen);
        // One entry produces two rows for patient 5101 with codes 4520 and 4521, both carrying the
        // note.
        lock (Store.Lock)
            Assert.Equal([(4520, 150m), (4521, 95m)], Store.D.Vitals.Where(v => v.Note == "After a walk" && v.PatientSeq == 5101).Select(v => (v.VitalCode, v.Value.Value)));
    }

    [Fact]
    public async Task ReadingIsCheckedAndAdvisedBySugarLevelAndBmi()
    {
        await OpenAsync("Monitor vital signs");
        await TapAsync("Blood sugar");
        var screen = await AddAsync();
        Assert.Contains(string.Format(Errors.RequiredField, Display.Value, 20), screen);
        await TypeAsync(1, "5a");
        screen = await TapAsync("OK", "button");
        Assert.Contains(string.Format(Errors.NumericField, Display.Value, 10), screen);
        // Neither failed attempt saved anything, so the count is unchanged.
        lock (Store.Lock)
            Assert.Equal(11, Store.D.Vitals.Count);

        // A value of 45 is below the low threshold; the later 250 is above the high one.
        await TypeAsync(1, "45");
        await TapAsync("OK", "button");
        screen = await Phone.WaitForAsync(s => s.Contains("Blood glucose: 45"));
        Assert.Contains("toast: Blood sugar level is low", screen);
        screen = await AddAsync("250");
        screen = await Phone.WaitForAsync(s => s.Contains("Blood glucose: 250"));
        Assert.Contains("toast: Blood sugar level is high", screen);

        await Phone.RunAsync("back");
        await TapAsync("Weight");
        await AddAsync("70");
        screen = await Phone.WaitForAsync(s => s.Contains("Weight: 70.0"));
        Assert.Contains("toast: Overweight, Consider a diet plan.", screen);
    }
}
