/*
 * Plain data holders: one carries an error code and message, the other wraps that pair under an
 * error property.
 */
namespace QuameLor.Core.MSGraph {
    public class MSGraphError {
        public MSGraphError() {

        }
        public string code { get; set; }
        public string message { get; set; }
    }

    public class MSGraphErrorResponse {
        public MSGraphErrorResponse() {

        }
        public MSGraphError error { get; set; }
    }
}
