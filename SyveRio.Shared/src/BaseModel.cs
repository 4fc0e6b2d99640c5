/*
 * Empty abstract base that lets many models here share one common type.
 */
namespace SyveRio.Shared
{
    public abstract class BaseModel
    {

    }
}
