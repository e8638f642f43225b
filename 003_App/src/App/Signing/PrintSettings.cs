namespace App.Signing
{
    /// <summary>
    /// The print settings of the main window's document (SigningForm.printSettings); the window
    /// holds the field and no member is read.
    /// </summary>
    public class PrintSettings
    {
    }
}
