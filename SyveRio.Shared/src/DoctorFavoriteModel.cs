namespace SyveRio.Shared
{
    /// <summary>
    /// Marks whether one doctor, by id, is a favorite.
    /// </summary>
    public class DoctorFavoriteModel
    {
        public int DoctorId { get; set; }
        public bool IsFavorite { get; set; }
    }
}
