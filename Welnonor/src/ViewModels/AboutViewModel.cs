/*
 * Provides read-only text for an about screen and one command that opens a link. The text comes
 * from app information and translated resource keys, and the command passes the configured
 * terms-and-conditions address to Device.OpenUri.
 */
using Xamarin.Forms;
using Welnonor.Core.Extensions;
using GalaSoft.MvvmLight.Command;
using Welnonor.Configuration;
using Welnonor.Services;
using Welnonor.ViewModels.Base;

namespace Welnonor.ViewModels
{
	public class AboutViewModel : BaseViewModel
	{
		#region Fields
		private RelayCommand _gotoWebSiteTermsCommand;
		#endregion
		#region Properties

		public string AppName
		{
			get { return AppInformation.AppName; }
		}

		public string AppVersion
		{
			// Joins the translated "Version" label with the version name, then the version code in
			// brackets; e.g. name 1.2 and code 7 give "Version 1.2 (7)" when the label translates
			// to "Version".
			get { return $"{"Version".Translate()} {AppInformation.AppVersionName} ({AppInformation.AppVersionCode})"; }
		}

		public string AppAuthor
		{
			get { return "Example Studio Ltd"; }
		}

		public string AppDescription
		{
			get { return "AppDescription".Translate(); }
		}

		public string AppCopyright
		{
			get { return $"{"Copyright".Translate()} Sample Labs Ltd"; }
		}
			
		#endregion

		#region Commands
		public RelayCommand GotoWebSiteTermsCommand
		{
			get
			{
				// Built on first read and cached, so every binding gets the same instance; its
				// can-execute always returns true.
				return _gotoWebSiteTermsCommand ?? (_gotoWebSiteTermsCommand = new RelayCommand(() =>
				{
					Device.OpenUri(new System.Uri(AppConfiguration.TermsAndConditionsUrl));
                },
				() => true));
			}
		}
		#endregion

		#region Constructors
		public AboutViewModel(ICustomNavigationService navigationService)
			: base(navigationService)
		{
		}
		#endregion
	}
}
