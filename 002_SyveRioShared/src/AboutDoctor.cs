namespace SyveRio.Shared
{
    /// <summary>
    /// Holds a single string payload for a doctor's profile text.
    /// </summary>
    public class AboutDoctor
    {
        public string Data { get; set; }
        public bool IsExpanded { get; set; }
    }

    /// <summary>
    /// Carries bilingual specialty and title fields alongside one description.
    /// </summary>
    public class ExternalAboutDoctor
    {
        public string SpecialtyEnglish { get; set; }
        public string SpecialtyArabic { get; set; }
        public string TitleEnglish { get; set; }
        public string TitleArabic { get; set; }
        public int Language { get; set; }
        public string Description { get; set; }
    }
}
