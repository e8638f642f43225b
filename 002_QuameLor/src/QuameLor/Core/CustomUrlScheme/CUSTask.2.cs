namespace QuameLor.Core.CustomUrlScheme {
    public abstract class CUSTask {

        /// <summary>
        /// Protected, so only derived task types such as PELDERIATask can construct it.
        /// </summary>
        protected CUSTask() {
        }
    }
}
