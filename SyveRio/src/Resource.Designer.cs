#pragma warning disable 1591

namespace SyveRio {
	
	
	/// <summary>
	/// Helper classes that exposes all Android resources in a compile time checked way.
	/// </summary>
	[global::System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Android.Build.Tasks", "14.0.0.0")]
	public partial class Resource {
		
		public partial class Drawable {
			
			public const int notification_icon_background = 2131165184;
		}
	}
}
#pragma warning restore 1591
