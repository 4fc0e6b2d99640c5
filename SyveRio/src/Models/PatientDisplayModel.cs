/*
 * Builds a bindable view of a patient from a PatientModel. It picks the Arabic or English name
 * fields by Settings.IsArabic and builds a two-character avatar from the first letters of the
 * first and last name. Selection state, full name, colors, avatar and background color raise
 * PropertyChanged through SetProperty only when their values change. It also carries a scroll
 * configuration that asks for an animated scroll just far enough to make the item visible.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using SyveRio.Controls;
using SyveRio.Helpers;
using SyveRio.Shared;
using Color = Microsoft.Maui.Graphics.Color;
using PropertyChangedEventHandler = System.ComponentModel.PropertyChangedEventHandler;

namespace SyveRio.Models;

public class PatientDisplayModel : INotifyPropertyChanged, IScrollItem, IConfigurableScrollItem
{
    private string fullName;
    /// <summary>
    /// New items start selected.
    /// </summary>
    private bool isSelected = true;
    private string avatar;
    private string colors;
    public static List<Color> _randomColorList = new List<Color> { Color.FromHex("#006C39") };
    public PatientDisplayModel(PatientModel model)
    {
        Config = new ScrollToConfiguration
        {
            ScrollToPosition = Microsoft.Maui.Controls.ScrollToPosition.MakeVisible,
            Animated = true
        };
        Id = model.Id;
        PatientId = model.PatientId;
        // Both slots start as the null character, and a missing first or last name leaves its slot
        // as '\0', so Avatar always has length 2. For example, first name "Xy" and last name "Zw"
        // give "XZ", while only a first name "Xy" gives "X" followed by '\0'.
        char[] characters = new char[2];
        if (Settings.IsArabic)
        {
            Name = model.ArabicFirstName;
            if (!string.IsNullOrEmpty(model.ArabicFirstName))
                characters[0] = model.ArabicFirstName.ToCharArray()[0];
            if (!string.IsNullOrEmpty(model.ArabicLastName))
                characters[1] = model.ArabicLastName.ToCharArray()[0];
            FullName = model.ArabicName;
        }
        else
        {
            Name = model.EnglishFirstName;
            if (!string.IsNullOrEmpty(model.EnglishFirstName))
                characters[0] = model.EnglishFirstName.ToCharArray()[0];
            if (!string.IsNullOrEmpty(model.EnglishLastName))
                characters[1] = model.EnglishLastName.ToCharArray()[0];
            FullName = model.EnglishName;
        }

        Avatar = new string(characters);
    }

    public int PatientId { get; set; }
    public int Id { get; set; }
    /// <summary>
    /// Name holds only the first name in the chosen language and raises no change event.
    /// </summary>
    public string Name { get; set; }

    public string FullName
    {
        get => fullName;
        set => SetProperty(ref fullName, value);
    }

    public bool IsSelected
    {
        get => isSelected;
        set => SetProperty(ref isSelected, value);
    }

    public string Colors
    {
        get => colors;
        set => SetProperty(ref colors, value);
    }

    /// <summary>
    /// Creates a new Random on each call and picks an index below the list count; if the shared
    /// list were emptied, the index lookup would throw ArgumentOutOfRangeException.
    /// </summary>
    public static Color GetRandomColor()
    {
        var rnd = new Random();
        return _randomColorList[rnd.Next(_randomColorList.Count)];
    }

    Microsoft.Maui.Graphics.Color backGroundColor = Microsoft.Maui.Graphics.Color.FromHex("#006C39");

    public Microsoft.Maui.Graphics.Color BackGroundColor
    {
        get => backGroundColor;
        set => SetProperty(ref backGroundColor, value);
    }

    public ScrollToConfiguration Config { get; set; }

    protected bool SetProperty<T>(ref T backingStore, T value,
        [CallerMemberName] string propertyName = "",
        Action onChanged = null)
    {
        if (EqualityComparer<T>.Default.Equals(backingStore, value))
            return false;

        backingStore = value;
        onChanged?.Invoke();
        OnPropertyChanged(propertyName);
        return true;
    }

    public string Avatar
    {
        get => avatar;
        set => SetProperty(ref avatar, value);
    }

    public event PropertyChangedEventHandler PropertyChanged;

    protected void OnPropertyChanged([CallerMemberName] string propertyName = "")
    {
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }
}
