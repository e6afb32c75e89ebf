/*
 * Token reply from the OpenID server. The Json.NET attributes map snake_case keys such as
 * access_token and expires_in onto these properties, while ErrorCode and IsSuccess come from
 * ServerResponseMessage.
 */
using Renvetra.Topaz.Unity.Responses;
using Newtonsoft.Json;

namespace Renvetra.Topaz.Login.Responses
{
    public class ServerResponseAuthMessage : ServerResponseMessage
    {
        [JsonProperty(PropertyName = "id_token")]
        public string IdToken { get; set; }

        [JsonProperty(PropertyName = "access_token")]
        public string AccessToken { get; set; }

        [JsonProperty(PropertyName = "expires_in")]
        public long ExpireTime { get; set; }

        [JsonProperty(PropertyName = "token_type")]
        public string TokenType { get; set; }

        [JsonProperty(PropertyName = "refresh_token")]
        public string RefreshToken { get; set; }
    }
}
