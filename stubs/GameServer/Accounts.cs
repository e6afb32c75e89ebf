// Stand-in for the sign-in side of the servers (OpenID accounts, the game server's guest and
// binding actions) and for the analytics server: plain accounts with random tokens, bound to game
// players.
using System;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    public partial class Server
    {
        private Reply AccountRoute(string path, System.Net.HttpListenerRequest req, string body, string baseUrl)
        {
            switch (path)
            {
                case "/connect/token": return Token(Form(req, body));
                case "/api/Account/Login/Guest": return GuestLogin(Form(req, body));
                case "/connect/userinfo": return UserInfo(req.Headers["Authorization"]);
                case "/api/Account/Logout": return Json(new JObject());
                // The discovery document here has only these four fields, and connect/authorize
                // gets no case in this switch, so requests to it fall through to the null return.
                // OpenID Connect Discovery also requires jwks_uri, response_types_supported,
                // subject_types_supported and id_token_signing_alg_values_supported.
                case "/.well-known/openid-configuration":
                    return Json(new JObject
                    {
                        ["issuer"] = baseUrl, ["authorization_endpoint"] = baseUrl + "connect/authorize",
                        ["token_endpoint"] = baseUrl + "connect/token", ["userinfo_endpoint"] = baseUrl + "connect/userinfo"
                    });
            }
            if (path.EndsWith("/index/ValidateClientSecretKey"))
            {
                var key = Parse(body);
                bool valid = key != null && !string.IsNullOrEmpty((string)key["AnalyticID"]) && !string.IsNullOrEmpty((string)key["ClientSecretKey"]);
                return valid ? Json(new JObject()) : Json(new JObject { ["error"] = "invalid_key" }, 401);
            }
            if (path.EndsWith("/index/SendMetricsMultiple"))
            {
                var metrics = Parse(body);
                if (metrics == null)
                    return Json(new JObject { ["error"] = "invalid_body" }, 400);
                Metrics.Add(metrics);
                return Json(new JObject());
            }
            return null;
        }

        /// <summary>The analytics uploads received (SendMetricsMultiple bodies), oldest first.</summary>
        public readonly System.Collections.Generic.List<JObject> Metrics = new System.Collections.Generic.List<JObject>();

        private static JObject Parse(string body)
        {
            try { return JObject.Parse(body); }
            catch (Exception) { return null; }
        }

        #region OpenID

        private Account FindAccount(string accessToken)
        {
            return string.IsNullOrEmpty(accessToken) ? null
                : _state.Accounts.FirstOrDefault(a => a.AccessToken == accessToken || a.PrevToken == accessToken);
        }

        /// <summary>New tokens; the previous access token stays valid so a request already under way still passes.</summary>
        private Reply Tokens(Account a)
        {
            a.PrevToken = a.AccessToken;
            a.AccessToken = Guid.NewGuid().ToString("N");
            a.RefreshToken = Guid.NewGuid().ToString("N");
            // The id_token is the plain string "id-" plus Sub, not the signed JWT that OpenID
            // Connect requires. FindAccount never checks a token's age, so an access token stays
            // usable until two later Tokens calls replace it, whatever expires_in says; in OAuth,
            // expires_in is the token's lifetime.
            return Json(new JObject
            {
                ["access_token"] = a.AccessToken, ["refresh_token"] = a.RefreshToken, ["id_token"] = "id-" + a.Sub,
                ["expires_in"] = 3600, ["token_type"] = "Bearer"
            });
        }

        /// <summary>grant_type refresh_token (the app's refresh), or password (a sign-in; a new username makes an account).</summary>
        private Reply Token(System.Collections.Generic.Dictionary<string, string> form)
        {
            form.TryGetValue("grant_type", out var grant);
            form.TryGetValue("client_id", out var client);
            Account a = null;
            if (!string.IsNullOrEmpty(client) && grant == "refresh_token" && form.TryGetValue("refresh_token", out var refresh))
                a = _state.Accounts.FirstOrDefault(x => x.RefreshToken == refresh);
            if (!string.IsNullOrEmpty(client) && grant == "password" && form.TryGetValue("username", out var user) && !string.IsNullOrEmpty(user))
            {
                form.TryGetValue("password", out var password);
                a = _state.Accounts.FirstOrDefault(x => x.Username == user);
                if (a == null)
                    a = NewAccount(user, user.Contains("@") ? user : user + "@mail.example", password);
                else if (a.Password != password)
                    a = null;
            }
            return a != null ? Tokens(a) : Json(new JObject { ["error"] = "invalid_grant" }, 400);
        }

        private Reply GuestLogin(System.Collections.Generic.Dictionary<string, string> form)
        {
            if (!form.TryGetValue("client_id", out var client) || string.IsNullOrEmpty(client))
                return Json(new JObject { ["error"] = "invalid_client" }, 400);
            return Tokens(NewAccount("guest" + (_state.Accounts.Count + 1), string.Empty, null));
        }

        private Account NewAccount(string username, string email, string password)
        {
            var a = new Account { Sub = Guid.NewGuid().ToString("N"), Username = username, Email = email, Password = password };
            _state.Accounts.Add(a);
            return a;
        }

        private Reply UserInfo(string authorization)
        {
            const string bearer = "Bearer ";
            var a = authorization != null && authorization.StartsWith(bearer) ? FindAccount(authorization.Substring(bearer.Length).Trim()) : null;
            if (a == null)
                return Json(new JObject { ["error"] = "invalid_token" }, 401);
            return Json(new JObject { ["sub"] = a.Sub, ["preferred_username"] = a.Username, ["name"] = a.Username, ["email"] = a.Email });
        }

        #endregion

        #region Game-server account actions

        private JObject GuestId()
        {
            var p = NewPlayer();
            return new JObject { ["Id"] = p.Id, ["secret_key"] = p.Secret };
        }

        /// <summary>
        /// Answers the player bound to a sign-in. The first time, the guest that asks (unless it is
        /// bound already) becomes that player, gets the binding bonus, and is_new_user is true.
        /// </summary>
        private JObject Bind(Player bound, Player guest, bool guestFree, string email, Action<Player> bind)
        {
            var r = new JObject();
            var target = bound ?? (guest != null && guestFree ? guest : NewPlayer());
            if (bound == null)
            {
                bind(target);
                if (!string.IsNullOrEmpty(email))
                    target.Email = email;
                int bonus = (int)_config["BindBonus"];
                Credit(target, 0, bonus);
                r["bonus"] = new JObject { ["type"] = 0, ["num"] = bonus };
            }
            r["id"] = target.Id;
            r["secret_key"] = target.Secret;
            r["email"] = target.Email ?? string.Empty;
            r["is_new_user"] = bound == null;
            return r;
        }

        private JObject LoginRenvetra(JObject q, Player p)
        {
            var a = FindAccount((string)q["token_renvetra"]) ?? throw new GameError(2004, "Sign-in token is not valid");
            bool free = p != null && !_state.Accounts.Any(x => x.Player == p.Id);
            return Bind(FindPlayer(a.Player), p, free, a.Email, t => a.Player = t.Id);
        }

        private JObject LoginFb(JObject q, Player p)
        {
            string fbId = (string)q["fb_id"];
            if (string.IsNullOrEmpty(fbId) || string.IsNullOrEmpty((string)q["fb_token"]))
                throw new GameError(1001, "Missing Facebook id or token");
            var bound = _state.Players.Values.FirstOrDefault(x => x.FbId == fbId);
            string email = (string)Parse((string)q["detail"] ?? string.Empty)?["email"];
            return Bind(bound, p, p != null && p.FbId == null, email, t => t.FbId = fbId);
        }

        private JObject UpgradeGuest(JObject q, Player p)
        {
            string email = (string)q["email"];
            if (string.IsNullOrEmpty(email))
                throw new GameError(1001, "Missing email");
            if (_state.Players.Values.Any(x => x != p && x.Email == email))
                throw new GameError(6003, "Email is already registered");
            p.Email = email;
            return new JObject { ["id"] = p.Id, ["secret_key"] = p.Secret, ["email"] = email };
        }

        /// <summary>player_id is the player to restore, token its secret key; guest_id is the caller (it signs the request).</summary>
        private JObject RestorePlayer(JObject q)
        {
            var target = FindPlayer((string)q["player_id"]) ?? throw new GameError(1007, "Unknown player");
            if ((string)q["token"] != target.Secret)
                throw new GameError(2004, "Token does not match");
            return new JObject { ["id"] = target.Id, ["secret_key"] = target.Secret, ["email"] = target.Email ?? string.Empty };
        }

        #endregion
    }
}
