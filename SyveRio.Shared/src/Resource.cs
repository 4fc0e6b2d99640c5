/*
 * Subclass of the Android designer Resource class with an empty public constructor.
 */
namespace SyveRio.Shared
{

    public class Resource : _Microsoft.Android.Resource.Designer.Resource
    {
        public Resource()
        {

        }
    }

}
