/*
 * Turns one task XML element into a WebAPITask by reading its type attribute and constructing the
 * matching data object. It can optionally load that object's input right away. Type names are
 * compared case-insensitively, and an unrecognised type leaves Data null without error. Tasks
 * inside a batch use the same constructor, and the parent batch is passed on to the data object.
 */
using System;
using System.Security.Cryptography.X509Certificates;
using System.Xml;

namespace QuameLor.Core.CustomUrlScheme.WebAPI
{
    public class WebAPITask : CUSTask
    {
        #region Constants

        public const string TYPE_SIGN = "sign";
        public const string TYPE_VISUAL = "visual";
        public const string TYPE_BATCH = "batch";
        public const string TYPE_CHOOSECERT = "choosecert";
        public const string TYPE_GETVERSION = "getversion";
        public const string PREFIX = "/webapi";
        /// <summary>
        /// Prefix and suffix are joined, so PARAM_VISUAL is /webapi_visual; the other parameters
        /// follow the same pattern.
        /// </summary>
        public const string PARAM_VISUAL = PREFIX + "_visual";
        public const string PARAM_SIGN = PREFIX + "_sign";
        public const string PARAM_BATCH = PREFIX + "_batch";
        public const string PARAM_CHOOSECERT = PREFIX + "_choosecert";

        #endregion

        #region Properties

        public string Type;
        public WebAPIData Data;

        #endregion

        #region Private fields

        private bool mIsPartOfBatch;

        #endregion

        #region Constructor
        public WebAPITask(XmlElement task, bool loadDataImmediately, bool isPartOfBatch = false,
            WebAPIBatchData parent = null)
        {
            mIsPartOfBatch = isPartOfBatch;
            if (task == null)
            {
                throw new ArgumentNullException(nameof(task));
            }

            // A missing type attribute reads as an empty string and is rejected with an
            // ArgumentNullException named type.
            Type = task.GetAttribute("type");
            if (string.IsNullOrEmpty(Type))
            {
                throw new ArgumentNullException("type");
            }

            if (Type.Equals(TYPE_VISUAL, StringComparison.CurrentCultureIgnoreCase))
            {
                Data = new WebAPIVisualData(task, isPartOfBatch, parent);
            }
            else if (Type.Equals(TYPE_SIGN, StringComparison.CurrentCultureIgnoreCase))
            {
                Data = new WebAPISignData(task, isPartOfBatch, parent);
            }
            else if (Type.Equals(TYPE_BATCH, StringComparison.CurrentCultureIgnoreCase))
            {
                Data = new WebAPIBatchData(task, isPartOfBatch, parent);
            }
            else if (Type.Equals(TYPE_CHOOSECERT, StringComparison.CurrentCultureIgnoreCase))
            {
                Data = new WebAPIChooseCertData(task, isPartOfBatch, parent);
            }
            else if (Type.Equals(TYPE_GETVERSION, StringComparison.CurrentCultureIgnoreCase))
            {
                // The getversion data receives only the element, not the batch flag or parent.
                Data = new WebAPIGetVersionData(task);
            }
            
            // With loadDataImmediately, URL input is downloaded now and any other input type is
            // prepared for processing. A null Data skips this step.
            if (loadDataImmediately && Data != null)
            {
                if (Data.InputType == WebAPIData.IOType.URL)
                {
                    Data.Download();
                }
                else
                {
                    var result = Data.PrepareForProcessing();
                }
            }
        }
        #endregion

        #region Methods

        #region Public Methods


        /// <summary>
        /// Returns the flag passed to the constructor, which was also handed to Data.
        /// </summary>
        public bool IsPartOfBatch()
        {
            return mIsPartOfBatch;
        }

        #endregion

        #endregion
    }
}
