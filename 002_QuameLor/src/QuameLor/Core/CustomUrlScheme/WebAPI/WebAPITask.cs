/*
 * Builds a Web API task from its XML element, choosing the data class by the case-insensitive
 * "type" attribute. When asked to load at once, it downloads URL inputs and prepares every other
 * input for processing.
 */
using QuameLor.Core.Properties;
using System;
using System.Xml;

namespace QuameLor.Core.CustomUrlScheme.WebAPI
{
    public class WebAPITask : CUSTask
    {
        private bool mIsPartOfBatch;

        public string Type;
        
        public const string TYPE_SIGN = "sign";
        public const string TYPE_VISUAL = "visual";
        public const string TYPE_BATCH = "batch";
        public const string TYPE_CHOOSECERT = "choosecert";
        public const string TYPE_GETVERSION = "getversion";

        public const string PREFIX = "/webapi";
        public const string PARAM_VISUAL = "/webapi_visual";
        public const string PARAM_SIGN = "/webapi_sign";
        public const string PARAM_BATCH = "/webapi_batch";
        public const string PARAM_CHOOSECERT = "/webapi_choosecert";

        public WebAPIData Data;

        public WebAPITask(XmlElement task, bool loadDataImmediately, bool isPartOfBatch = false, WebAPIBatchData parent = null) : base()
        {
            mIsPartOfBatch = isPartOfBatch;

            // A null task throws ArgumentNullException with the resource text passed as the
            // parameter name.
            if (task is null)
                throw new ArgumentNullException(Resources.WebAPI_Task_Type_is_invalid_or_missing);

            Type = task.GetAttribute("type");
            if (string.IsNullOrEmpty(Type))
                throw new ArgumentNullException("type");

            // An unrecognised type leaves Data null, so nothing is loaded below.
            if (Type.Equals(TYPE_VISUAL, StringComparison.CurrentCultureIgnoreCase))
                Data = new WebAPIVisualData(task, isPartOfBatch, parent);
            else if (Type.Equals(TYPE_SIGN, StringComparison.CurrentCultureIgnoreCase))
                Data = new WebAPISignData(task, isPartOfBatch, parent);
            else if (Type.Equals(TYPE_BATCH, StringComparison.CurrentCultureIgnoreCase))
                Data = new WebAPIBatchData(task, isPartOfBatch, parent);
            else if (Type.Equals(TYPE_CHOOSECERT, StringComparison.CurrentCultureIgnoreCase))
                Data = new WebAPIChooseCertData(task, isPartOfBatch, parent);
            else if (Type.Equals(TYPE_GETVERSION, StringComparison.CurrentCultureIgnoreCase))
                Data = new WebAPIGetVersionData(task);

            if (loadDataImmediately && Data != null)
            {
                // URL inputs are only downloaded at this point. Other inputs are prepared now, and
                // the result is cached inside the data object and not used here.
                if (Data.InputType == WebAPIData.IOType.URL)
                    Data.Download();
                else
                {
                    var res = Data.PrepareForProcessing();
                }
            }
        }

        /// <summary>
        /// Hides the base member with "new", so the flag is returned only when the call is made
        /// through a WebAPITask reference.
        /// </summary>
        public new bool IsPartOfBatch()
        {
            return mIsPartOfBatch;
        }
    }
}
