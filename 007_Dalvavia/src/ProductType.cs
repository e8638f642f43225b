namespace Dalvavia
{
    /// <summary>
    /// Licensed product type.
    /// </summary>
    public enum ProductType
    {
        /// <summary>
        /// Lawyer SDK product type.
        /// </summary>
        LTD_SDK = 0,

        /// <summary>
        /// LansaTro SDK product type.
        /// </summary>
        LansaTro_SDK = 1
    }
}
