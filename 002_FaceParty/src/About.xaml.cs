/*
 * Code-behind for an about page: one button opens the marketplace review task, and another opens
 * an email compose task with a fixed subject and recipient.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Tasks;

namespace FaceParty
{
    public partial class About : PhoneApplicationPage
    {
		private bool isTaskShowing_;

        // Constructor
        public About()
        {
			InitializeComponent();

			this.Unloaded += (s, e) => {
				this.isTaskShowing_ = false;
			};
		}

		private void Rate_Click(object sender, RoutedEventArgs e)
		{
			// This flag stops a second review task from being shown, and it is cleared only when
			// the page unloads.
			if(this.isTaskShowing_) return;
			this.isTaskShowing_ = true;

			var task = new MarketplaceReviewTask();
			task.Show();
		}

		private void emailus_Click(object sender, RoutedEventArgs e)
		{
			var task = new EmailComposeTask() 
			{
				Subject = "Face Party Feedback",
				To = "feedback@mail.example"
			};
			task.Show();
		}
    }
}
