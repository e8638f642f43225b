/*
 * Pairs the path of a document to load with the ribbon to show.
 */
namespace DocumentSigning {
	public class DocumentLoadArguments
	{
		public string FilePath;

		public SigningForm.ActiveRibbon RibbonToShow;

		public DocumentLoadArguments(string filePath, SigningForm.ActiveRibbon ribbonToShow)
		{
			FilePath = filePath;
			RibbonToShow = ribbonToShow;
		}
	}
}
