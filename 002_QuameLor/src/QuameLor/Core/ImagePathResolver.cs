/*
 * Maps a requested signature image path to the path actually used. Two marker strings stand for
 * templates: VisualizationTemplateText resolves to the signature image path in the user data, and
 * VisualizationTemplate resolves to the default image from resources. With useFallback, an empty
 * or missing path becomes the text marker, and a missing user-data image falls through to the
 * resource default. Log lines inside the call are indented, and finally logs the resolved path.
 */
using System;
namespace QuameLor.Core
{
    using QuameLor.Core.Logging;
    
    public static partial class ImagePathResolver
    {
        public static bool IsVisualizationTemplate(string imagePath)
        {
            // string.Equals here is ordinal and case-sensitive, so only exact marker spellings
            // match.
            return string.Equals(imagePath, "VisualizationTemplate") || string.Equals(imagePath, "VisualizationTemplateText");
        }

        public static string ResolveSignatureImagePath(string requestedPath, bool useFallback)
        {
            Logger.Log($"Resolved signature image path: \"{Util.StringValueOrNullStr(requestedPath)}\", useFallback: {useFallback}", Logger.Verbosity.DEFAULT);
            Logger.Indent();
            var imgPath = requestedPath;
            try
            {
                // Without useFallback, an empty or null path skips every branch and is returned as
                // it was.
                if (string.IsNullOrEmpty(imgPath))
                {
                    if (useFallback)
                    {
                        Logger.Log("The supplied path is the empty string. No fallback image provided. Generating text image instead.", Logger.Verbosity.DEFAULT);
                        imgPath = "VisualizationTemplateText";
                    }
                }
                else if (!IsVisualizationTemplate(imgPath))
                {
                    // A path to a missing file is returned unchanged unless useFallback is set.
                    if (!Util.FileExistsSafe(imgPath) && useFallback)
                    {
                        Logger.Log("The specified image file does not exist on disk, trying fallback.", Logger.Verbosity.DEFAULT);
                        imgPath = "VisualizationTemplateText";
                    }
                }

                if (string.Equals(imgPath, "VisualizationTemplateText"))
                {
                    // Without useFallback, the user-data path is returned even if null or missing;
                    // with useFallback, only if that file exists.
                    if (!useFallback || Util.FileExistsSafe(Common.UserData?.SigImagePath))
                    {
                        imgPath = Common.UserData?.SigImagePath;
                        return imgPath;
                    }

                    Logger.Log("Image file doesn't exist, trying to fall back on selected signature image in the options.",
                        Logger.Verbosity.DEFAULT);
                    imgPath = "VisualizationTemplate";
                }

                if (string.Equals(imgPath, "VisualizationTemplate"))
                {
                    imgPath = Util.GetDefaultSignatureImageFileFromResources();
                }

                return imgPath;
            }
            catch (Exception e)
            {
                // Returns whatever imgPath held when the exception occurred.
                Logger.Log($"Imagepath got lost in ResolveSignatureImagePath. Exception: {e}", Logger.Verbosity.DEFAULT);
                return imgPath;
            }
            finally
            {
                Logger.Unindent();
            
                Logger.Log($"Resolved signature image path: \"{Util.StringValueOrNullStr(imgPath)}\"", Logger.Verbosity.DEFAULT);
            }
        }
    }
}
