namespace QuameLor.Core
{
    public static partial class ImagePathResolver
    {
        /// <summary>
        /// Stored image path that stands for the default signature image from the resources
        /// (ResolveSignatureImagePath maps it to Util.GetDefaultSignatureImageFileFromResources).
        /// </summary>
        public const string DEFAULT_SIG_IMG_PATH = "VisualizationTemplate";

        /// <summary>
        /// Stored image path that stands for the signature image chosen in the settings
        /// (ResolveSignatureImagePath maps it to Common.UserData.SigImagePath).
        /// </summary>
        public const string SETTINGS_SIG_IMG_PATH = "VisualizationTemplateText";
    }
}
