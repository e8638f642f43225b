/*
 * Holds a message id, attachment name, size and content type, each exposed through a get/set
 * property that reads and writes its own private field with no checks.
 */
namespace QuameLor.Core.MSGraph;

public class OutlookAddInAttachmentData
{
	private string messageId;

	private string attachmentName;

	private long attachmentSize;

	private string attachmentContentType;

	public string msgId
	{
		get
		{
			return messageId;
		}
		set
		{
			messageId = value;
		}
	}

	public string name
	{
		get
		{
			return attachmentName;
		}
		set
		{
			attachmentName = value;
		}
	}

	public long size
	{
		get
		{
			return attachmentSize;
		}
		set
		{
			attachmentSize = value;
		}
	}

	public string contentType
	{
		get
		{
			return attachmentContentType;
		}
		set
		{
			attachmentContentType = value;
		}
	}
}
