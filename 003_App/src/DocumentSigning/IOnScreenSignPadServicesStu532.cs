using System.CodeDom.Compiler;
using System.Web.Services.Description;

namespace DocumentSigning
{
	[GeneratedCode("System.Web.Services", "4.8.9032.0")]
	public delegate void ItemAddedHandler(object sender, ItemAddedEventArgs e);

	[GeneratedCode("System.Web.Services", "4.8.9032.0")]
	public delegate void ItemRemovedHandler(object sender, ItemRemovedEventArgs e);

	[GeneratedCode("System.Web.Services", "4.8.9032.0")]
	public delegate void ItemUpdatedHandler(object sender, ItemUpdatedEventArgs e);

	[GeneratedCode("System.Web.Services", "4.8.9032.0")]
	public delegate void SessionStartedHandler(object sender, SessionStartedEventArgs e);

	[GeneratedCode("System.Web.Services", "4.8.9032.0")]
	public delegate void SessionEndedHandler(object sender, SessionEndedEventArgs e);

	[GeneratedCode("System.Web.Services", "4.8.9032.0")]
	public delegate void ProgressChangedHandler(object sender, ProgressChangedEventArgs e);

	[GeneratedCode("System.Web.Services", "4.8.9032.0")]
	public delegate void ErrorRaisedHandler(object sender, ErrorRaisedEventArgs e);

	public interface IDisplayOptions
	{
		bool IsEnabled { get; set; }

		bool IsVisible { get; set; }

		string Title { get; set; }
	}


	[GeneratedCode("System.Web.Services", "4.8.9032.0")]
	public delegate void LoadCompletedHandler(object sender, LoadCompletedEventArgs e);

	[GeneratedCode("System.Web.Services", "4.8.9032.0")]
	public delegate void SaveCompletedHandler(object sender, FetchCompletedEventArgs e);

	[GeneratedCode("System.Web.Services", "4.8.9032.0")]
	public delegate void ConnectionOpenedHandler(object sender, ConnectionOpenedEventArgs e);

	[GeneratedCode("System.Web.Services", "4.8.9032.0")]
	public delegate void ConnectionClosedHandler(object sender, ConnectionClosedEventArgs e);

	[GeneratedCode("System.Web.Services", "4.8.9032.0")]
	public delegate void DownloadStartedHandler(object sender, DownloadStartedEventArgs e);

	[GeneratedCode("System.Web.Services", "4.8.9032.0")]
	public delegate void DownloadCompletedHandler(object sender, LookupCompletedEventArgs e);

	[GeneratedCode("System.Web.Services", "4.8.9032.0")]
	public delegate void UploadStartedHandler(object sender, UploadStartedEventArgs e);

	[GeneratedCode("System.Web.Services", "4.8.9032.0")]
	public delegate void UploadCompletedHandler(object sender, UploadCompletedEventArgs e);

	[GeneratedCode("System.Web.Services", "4.8.9032.0")]
	public delegate void CacheHitHandler(object sender, CacheHitEventArgs e);

	[GeneratedCode("System.Web.Services", "4.8.9032.0")]
	public delegate void CacheMissHandler(object sender, CacheMissEventArgs e);

	[GeneratedCode("System.Web.Services", "4.8.9032.0")]
	public delegate void PageRenderedHandler(object sender, PageRenderedEventArgs e);

	[GeneratedCode("System.Web.Services", "4.8.9032.0")]
	public delegate void PageRequestedHandler(object sender, PageRequestedEventArgs e);

	[GeneratedCode("System.Web.Services", "4.8.9032.0")]
	public delegate void ValidationFailedHandler(object sender, ValidationFailedEventArgs e);

	[GeneratedCode("System.Web.Services", "4.8.9032.0")]
	public delegate void ValidationPassedHandler(object sender, ValidationPassedEventArgs e);

	[GeneratedCode("System.Web.Services", "4.8.9032.0")]
	public delegate void TimeoutHandler(object sender, TimeoutEventArgs e);

	[GeneratedCode("System.Web.Services", "4.8.9032.0")]
	public delegate void RetryHandler(object sender, RetryEventArgs e);

	[GeneratedCode("System.Web.Services", "4.8.9032.0")]
	public delegate void CancelRequestedHandler(object sender, CancelRequestedEventArgs e);

	[GeneratedCode("System.Web.Services", "4.8.9032.0")]
	public delegate void ResetHandler(object sender, ResetEventArgs e);
}
