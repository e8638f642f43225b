using System;
using System.IO;
using System.Threading.Tasks;
using CertificateFilters;
using Newtonsoft.Json;
using QuameLor.Core.Login.Agent;
using QuameLor.Core.Login.Agent.Requests;
using Xunit;

namespace Security.Tests
{
    /// <summary>
    /// The login agent (004_App) run as a user runs it, pointed at the stand-in LTD/QWS servers,
    /// and asked over its pipes by the signing program's own clients (jobs L2-L4).
    /// </summary>
    public class LoginAgentTests
    {
        private static LoginVerificationResponse GetLoginData(string pipeID, int timeout = 5000)
        {
            using (var pipe = new LoginAgentCommunicationPipeClient(pipeID))
            {
                // The client decrypts the agent's encrypted reply itself (Encrypt is set).
                string reply = pipe.SendRequest(new LoadLoginRequest(true), true, timeout);
                return JsonConvert.DeserializeObject<LoginVerificationResponse>(reply);
            }
        }

        /// <summary>
        /// L2: HELLO is answered with the agent's id and the id of a new communication pipe.
        /// </summary>
        [Fact]
        public void HandshakeAnswersAgentIdAndNewPipe()
        {
            using (var agent = new LoginAgentHost())
            {
                LoginAgentHandshakeResponse response = agent.Handshake(null);

                Assert.Matches("^[A-Za-z0-9]{12}$", response.AgentID);
                Assert.Equal(agent.FirstHandshake.AgentID, response.AgentID);
                Assert.Matches("^[0-9a-fA-F-]{15}000$", response.CommnunicationPipeID);
                Assert.NotEqual(agent.FirstHandshake.CommnunicationPipeID, response.CommnunicationPipeID);
            }
        }

        /// <summary>
        /// L3: GET_LOGIN_DATA with ForceReload checks the user against both services and answers
        /// what each stand-in server said.
        /// </summary>
        [Fact]
        public void LoginDataComesFromBothServices()
        {
            using (var agent = new LoginAgentHost())
            {
                LoginVerificationResponse data = GetLoginData(agent.FirstHandshake.CommnunicationPipeID);

                Assert.NotNull(data.UserData);
                Assert.Equal(agent.LtdUrl, data.LTDInfo.Url);
                Assert.True(data.LTDAvailable);
                Assert.StartsWith("LTD stand-in ", data.LTDInfo.VersionInfo);
                Assert.Equal(agent.QwsUrl, data.LansaTroInfo.Url);
                Assert.True(data.LansaTroAvailable);
                Assert.StartsWith("QWS stand-in ", data.LansaTroInfo.VersionInfo);
            }
        }

        /// <summary>
        /// L3 with the QWS service down: the agent still answers, LTD available and QWS not, with
        /// no version from it.
        /// </summary>
        [Fact]
        public void LoginDataMarksServiceDown()
        {
            using (var agent = new LoginAgentHost(qwsDown: true))
            {
                LoginVerificationResponse data = GetLoginData(agent.FirstHandshake.CommnunicationPipeID);

                Assert.True(data.LTDAvailable);
                Assert.Equal(agent.QwsUrl, data.LansaTroInfo.Url);
                Assert.False(data.LansaTroAvailable);
                Assert.Null(data.LansaTroInfo.VersionInfo);
            }
        }

        /// <summary>
        /// L4: GOODBYE ends the client's communication pipe: the agent answers no more on it.
        /// </summary>
        [Fact]
        public void GoodbyeEndsClientPipe()
        {
            using (var agent = new LoginAgentHost())
            {
                string pipeID = agent.FirstHandshake.CommnunicationPipeID;
                Assert.NotNull(GetLoginData(pipeID).LTDInfo);

                using (var pipe = new LoginAgentCommunicationPipeClient(pipeID))
                    pipe.SendRequest(new GoodbyeRequest(null), true, 5000);

                // The agent closes the pipe right after its reply to GOODBYE: a client that got in
                // before that is dropped unanswered; after it, no client can connect any more.
                var deadline = DateTime.UtcNow.AddSeconds(10);
                while (true)
                {
                    try
                    {
                        Assert.Null(GetLoginData(pipeID, 500));
                    }
                    catch (TimeoutException)
                    {
                        break;
                    }
                    catch (IOException)
                    {
                        // Dropped while sending.
                    }
                    Assert.True(DateTime.UtcNow < deadline, "the pipe still takes clients after GOODBYE");
                }
            }
        }

        /// <summary>
        /// L4: once a client has asked for login data, the agent's periodic refresh pushes fresh
        /// data to the broadcast listener the client registered in its handshake.
        /// </summary>
        [Fact]
        public void RefreshReachesRegisteredListener()
        {
            using (var agent = new LoginAgentHost(loginCheckIntervalSeconds: 1))
            {
                var received = new TaskCompletionSource<LoginVerificationResponse>();
                string listenerID = Dalvavia.Generators.AlphaNumericString.Generate(16);
                var listener = new LoginAgentBroadcastListener(listenerID)
                {
                    BroadcastCallback = data => received.TrySetResult(data)
                };
                listener.StartOnBackground(false);
                try
                {
                    LoginAgentHandshakeResponse handshake = agent.Handshake(listenerID);
                    GetLoginData(handshake.CommnunicationPipeID);

                    Assert.True(received.Task.Wait(TimeSpan.FromSeconds(30)), "no refresh reached the listener");
                    LoginVerificationResponse pushed = received.Task.Result;
                    Assert.NotNull(pushed);
                    Assert.StartsWith("LTD stand-in ", pushed.LTDInfo.VersionInfo);
                    Assert.StartsWith("QWS stand-in ", pushed.LansaTroInfo.VersionInfo);
                }
                finally
                {
                    listener.Terminate();
                }
            }
        }
    }
}
