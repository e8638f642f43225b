using System;
using QuameLor.Core.SignatureValidityResolvers.Results.Custom;

namespace QuameLor.Core.SignatureValidityResolvers
{
    public abstract class ValidationResult
    {
        public enum eStatus
        {
            Indeterminate,
            Valid,
            Invalid
        }


        /// <summary>
        /// Internal identifier.
        /// </summary>
        /// <value>
        /// The internal identifier.
        /// </value>
        public string InternalID { get; private set; }

        /// <summary>
        /// Gets the name of the validiy resolver.
        /// </summary>
        /// <value>
        /// The name.
        /// </value>
        public string Name
        {
            get { return m_Name; }
            set
            {

                // Applies in the constructor too, so a result can never be built with a null or
                // empty name.
                if (String.IsNullOrEmpty(value))
                    throw new LTDException("Validation result name cannot be empty!");
                m_Name = value;
            }
        }
        private string m_Name = string.Empty;

        /// <summary>
        /// Gets the priority.
        /// </summary>
        /// <value>
        /// The priority.
        /// </value>
        public int Priority
        {
            get
            {
                return m_Priority;
            }
            set
            {
                // In C# this check already sees the derived type while the base constructor runs,
                // so the constructor also rejects priority 0 for CustomValidationResult.
                if (this is CustomValidationResult)
                {
                    if (value == 0)
                        throw new LTDException("Priority cannot be 0 in an instance of CustomValidationResult.");
                }
                m_Priority = value;
            }
        }
        private int m_Priority;

        /// <summary>
        /// Gets the button text.
        /// </summary>
        /// <value>
        /// The button text.
        /// </value>
        public string ButtonText
        {
            get
            {
                return m_ButtonText;
            }
            set
            {
                if (this is CustomValidationResult)
                {
                    // Other result types may keep null or empty button text.
                    if (String.IsNullOrEmpty(value))
                        throw new LTDException("Button text cannot be empty in an instance of CustomValidationResult.");
                }
                m_ButtonText = value;
            }
        }
        private string m_ButtonText = string.Empty;

        /// <summary>
        /// Gets or sets the data.
        /// </summary>
        /// <value>
        /// The data.
        /// </value>
        public virtual string Data
        {
            get
            {
                return m_Data;
            }
            set
            {
                // Data is stored without checks and may be null.
                m_Data = value;
            }
        }
        private string m_Data;

        /// <summary>
        /// Gets the status.
        /// </summary>
        /// <value>
        /// The status.
        /// </value>
        public eStatus Status { get; private set; }

        /// <summary>
        /// Returns a <see cref="System.String" /> that represents this instance.
        /// </summary>
        /// <returns>
        /// A <see cref="System.String" /> that represents this instance.
        /// </returns>
        public override string ToString()
        {
            // A result is displayed by its name.
            return Name;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ValidationResult" /> class.
        /// </summary>
        /// <param name="internalId">The internal identifier.</param>
        /// <param name="name">The name.</param>
        /// <param name="status">The status.</param>
        /// <param name="priority">The priority.</param>
        /// <param name="data">The data.</param>
        /// <param name="buttonText">The button text.</param>
        public ValidationResult(string internalId, string name, eStatus status, int priority, string data, string buttonText)
        {
            InternalID = internalId;
            // The values go through the property setters, so their checks run here and an invalid
            // argument throws LTDException before the object exists.
            Name = name;
            Status = status;
            Priority = priority;
            Data = data;
            ButtonText = buttonText;
        }
    }
}
