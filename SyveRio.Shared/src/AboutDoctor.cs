namespace SyveRio.Shared
{
    /// <summary>
    /// One section of a doctor's profile: its title (DetailsName, ArabicName) and its text (Data, Content).
    /// </summary>
    public class AboutDoctor
    {
        public string Data { get; set; }
        public bool IsExpanded { get; set; }
        public string Content { get; set; }
        public string DetailsName { get; set; }
        public string ArabicName { get; set; }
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
