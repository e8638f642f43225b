/*
 * Pairs the WebAPIData a background task started from with the object it produced; both are set
 * once in the constructor and exposed through two getters.
 */
namespace QuameLor.Core.CustomUrlScheme.WebAPI
{
    public class WebAPIBackgroundTaskResult
    {
        private WebAPIData webAPIInputData;
        private object result;

        public WebAPIBackgroundTaskResult(WebAPIData inputData, object result)
        {
            webAPIInputData = inputData;
            this.result = result;
        }

        public WebAPIData GetInputWebAPIData()
        {
            return webAPIInputData;
        }

        public object GetResult()
        {
            return result;
        }
    }
}
