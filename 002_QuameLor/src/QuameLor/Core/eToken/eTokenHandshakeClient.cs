using QuameLor.Core.Logging;
using QuameLor.Core.Pipes;
using Newtonsoft.Json;
using System;

namespace QuameLor.Core.eToken
{
    /// <summary>
    /// Represents a pipe client for handshaking with the pipe server.
    /// </summary>
    public class eTokenHandshakeClient : PipeClient
    {
        /// <summary>
        /// Creates an instance of the client.
        /// </summary>
        public eTokenHandshakeClient() : base(Util.GetHandshakePipeSuffix())
        {
        }

        /// <summary>
        /// Sends the handshake command to the ping server, requesting a communication pipe or a connection check pipe.
        /// </summary>
        /// <param name="requestConnectionCheckPipe">Indicates if a connection check pipe should be opened for the communication.</param>
        /// <param name="requestCommunicationPipe">Indicates if a communication pipe should be opened for the communication.</param>
        /// <returns>the pipe servers' instance ID for the communication and the connection check pipe.</returns>
        public eTokenHandshakeResponse SendHandshakeCommand(bool requestConnectionCheckPipe, bool requestCommunicationPipe)
        {
            // Both flags are serialized to JSON and encrypted; the server learns from them which
            // pipes to open.
            eTokenHandshakeRequest request = new eTokenHandshakeRequest() { ConnectionCheckPipeRequested = requestConnectionCheckPipe,
                CommunicationPipeRequested = requestCommunicationPipe };

            try
            {
                RetCodes retCode;
                eTokenPipeServer.EncryptedParam encryptedParam = eTokenPipeServer.EncryptedParam.Encrypt(JsonConvert.SerializeObject(request,
                    Newtonsoft.Json.Formatting.None), out retCode);

                // Null or empty ciphertext means encryption failed. retCode goes into the message,
                // the catch below logs it, and the caller gets null.
                if (string.IsNullOrEmpty(encryptedParam == null ? null : encryptedParam.EncryptedDataInBase64))
                {
                    throw new Exception($"eTokenHandshakeClient.SendHandshakeCommand: {retCode}");
                }

                // Layout: ping char, handshake command, param separator, then header, cipher
                // version and base64 data, joined by the word separator.
                string command = $"{eTokenPipeServer.PING_CHAR}{eTokenPipeServer.HANDSHAKE_COMMAND}{eTokenPipeServer.COMMAND_PARAM_SEPARATOR}{eTokenPipeServer.EncryptedParam.HEADER}" +
                    $"{eTokenPipeServer.COMMAND_WORD_SEPARATOR}{encryptedParam.CipherVersion}{eTokenPipeServer.COMMAND_WORD_SEPARATOR}{encryptedParam.EncryptedDataInBase64}";

                string result = Send(command, true, 1000);
                if (!string.IsNullOrEmpty(result) && !PipeServer.IsFailure(result))
                {
                    string[] words = result.Split(eTokenPipeServer.SeparatorChars, StringSplitOptions.RemoveEmptyEntries);
                    // The reply needs at least two words, passed to Decrypt as its first two
                    // arguments; shorter replies fall through to null.
                    if (words.Length >= 2)
                    {
                        string decryptedParam = eTokenPipeServer.EncryptedParam.Decrypt(words[0], words[1], out retCode);
                        if (retCode == RetCodes.OK)
                        {
                            return JsonConvert.DeserializeObject<eTokenHandshakeResponse>(decryptedParam);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Logger.Log($"eTokenHandshakeClient.SendHandshakeCommand: {e}", Logger.Verbosity.DEFAULT);
            }

            // Null covers every failure: encryption, send, a failure reply, decryption, or a
            // thrown exception.
            return null;
        }
    }
}
