/*
 * Carries a response code and a message string that may hold JSON, which DeserializeTo turns into
 * a requested type. The parameterless constructor starts with ERROR_GENERIC and an empty message.
 */
using Newtonsoft.Json;

namespace Welnonor.Core.Models.Response
{
    public class ResponseModel
    {
        public ResponseModel()
        {
            Code = ResponseCode.ERROR_GENERIC;
            Message = string.Empty;
        }

        public ResponseModel(ResponseCode code, string message)
        {
            Code = code;
            Message = message;
        }

        public ResponseCode Code { get; set; }

        public string Message { get; set; }

        public virtual T DeserializeTo<T>()
        {
            try
            {
                // A null or empty Message gives default(T). Any exception thrown while
                // deserializing also gives default(T), so callers can't tell a failure from a JSON
                // null.
                return (!string.IsNullOrEmpty(Message)) ? JsonConvert.DeserializeObject<T>(Message) : default(T);
            }
            catch
            {
                return default(T);
            }
        }
    }
}
