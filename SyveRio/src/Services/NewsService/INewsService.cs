/*
 * Two reads of news items, ReadNews and AllReadNews, both returning BaseModel sequences.
 */
using SyveRio.Shared;

namespace SyveRio.Services.NewsService
{
    public interface INewsService
    {
        Task<IEnumerable<BaseModel>> ReadNews();
        Task<IEnumerable<BaseModel>> AllReadNews();
    }
}
