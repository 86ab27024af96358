/*
 * Code-behind for a help page; it only loads its XAML-defined components.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using Microsoft.Phone.Controls;

namespace FaceParty
{
	public partial class Help : PhoneApplicationPage
	{
		// Constructor
		public Help()
		{
			InitializeComponent();
		}
	}
}
