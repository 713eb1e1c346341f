using System.Runtime.CompilerServices;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IMSClient
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	[QueryProperty("DateRif", "DateRif")]
	[QueryProperty("IDMandante", "IDMandante")]
    public partial class PiatDtlPage : ContentBasePage
	{
		/// <summary>
		/// Shell navigation sets DateRif and IDMandante by query key, after construction, not
		/// through this constructor.
		/// </summary>
		public PiatDtlPage ()
		{
			InitializeComponent ();
		}
	}
}
