namespace QuameLor
{
    /// <summary>
    /// The direction pages are turned by a quarter turn (SigningForm.RotateVisiblePages).
    /// </summary>
    public enum RotationMode
    {
        RotationClockwise,
        RotationCounterClockwise
    }
}
