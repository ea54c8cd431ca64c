// Stand-in for the Parse SDK and the game's Parse server: a user store kept in a file in the working
// folder (checks passwords, refuses a taken name, keeps saved fields) and the one cloud function,
// server_time. Calls finish at once; failures come back as faulted tasks.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Threading.Tasks;

namespace Parse
{
    public class ParseException : Exception
    {
        /// <summary>
        /// Only a message is carried; the SDK's ParseException also has an error code.
        /// </summary>
        public ParseException(string message) : base(message) { }
    }

    /// <summary>Whether the server can be reached; a phone without a connection sets it.</summary>
    public static class ParseClient
    {
        public static bool Offline;

        internal static Task Fail(string message) { return Task.FromException(new ParseException(message)); }
        internal static Task<T> Fail<T>(string message) { return Task.FromException<T>(new ParseException(message)); }

        internal static Dictionary<string, Dictionary<string, JsonElement>> Read()
        {
            if (!File.Exists(StubFiles.ParseStore)) return new Dictionary<string, Dictionary<string, JsonElement>>();
            return JsonSerializer.Deserialize<Dictionary<string, Dictionary<string, JsonElement>>>(File.ReadAllText(StubFiles.ParseStore));
        }

        internal static void Write(Dictionary<string, Dictionary<string, JsonElement>> users)
        {
            File.WriteAllText(StubFiles.ParseStore, JsonSerializer.Serialize(users));
        }
    }

    public class ParseObject
    {
        protected readonly Dictionary<string, object> data = new Dictionary<string, object>();

        public object this[string key] { get { return data[key]; } set { data[key] = value; } }
        public bool ContainsKey(string key) { return data.ContainsKey(key); }

        /// <summary>Converts stored numbers and dates to the asked type.</summary>
        public T Get<T>(string key)
        {
            object value = data[key];
            if (value is JsonElement e)
            {
                if (e.ValueKind == JsonValueKind.Number) value = e.GetDouble();
                else if (e.ValueKind == JsonValueKind.True || e.ValueKind == JsonValueKind.False) value = e.GetBoolean();
                else if (e.ValueKind == JsonValueKind.String && e.TryGetDateTime(out DateTime date)) value = date;
                else value = e.ToString();
            }
            return (T)Convert.ChangeType(value, typeof(T));
        }

        /// <summary>
        /// Only ParseUser writes to the user file; saving any other object, the installation
        /// included, keeps nothing here, whereas the Parse SDK sends it to the server.
        /// </summary>
        public virtual Task SaveAsync() { return ParseClient.Offline ? ParseClient.Fail("No connection") : Task.CompletedTask; }
    }

    public class ParseInstallation : ParseObject
    {
        public static ParseInstallation CurrentInstallation { get; } = new ParseInstallation();
    }

    public class ParseUser : ParseObject
    {
        public string Username { get; set; }
        public string Password { get; set; }
        public string Email { get; set; }
        public static ParseUser CurrentUser { get; private set; }

        private Dictionary<string, JsonElement> Record()
        {
            var record = data.ToDictionary(p => p.Key, p => p.Value is JsonElement e ? e : JsonSerializer.SerializeToElement(p.Value));
            record["_password"] = JsonSerializer.SerializeToElement(Password);
            record["_email"] = JsonSerializer.SerializeToElement(Email);
            return record;
        }

        internal static ParseUser LogIn(string username, Dictionary<string, JsonElement> record)
        {
            var user = new ParseUser { Username = username, Password = record["_password"].GetString(), Email = record["_email"].GetString() };
            foreach (var pair in record.Where(p => !p.Key.StartsWith("_"))) user.data[pair.Key] = pair.Value;
            return CurrentUser = user;
        }

        internal Task Store(bool create)
        {
            if (ParseClient.Offline) return ParseClient.Fail("No connection");
            var users = ParseClient.Read();
            // Only the name is checked for being taken; a Parse server also refuses a sign-up
            // whose email is already in use.
            if (create && users.ContainsKey(Username)) return ParseClient.Fail("Username " + Username + " already taken");
            if (!create && !users.ContainsKey(Username)) return ParseClient.Fail("User not signed up");
            users[Username] = Record();
            ParseClient.Write(users);
            CurrentUser = this;
            return Task.CompletedTask;
        }

        public Task SignUpAsync() { return Store(true); }
        public override Task SaveAsync() { return Store(false); }

        public static Task<ParseUser> LogInAsync(string username, string password)
        {
            if (ParseClient.Offline) return ParseClient.Fail<ParseUser>("No connection");
            var users = ParseClient.Read();
            if (!users.TryGetValue(username, out var record) || record["_password"].GetString() != password)
                return ParseClient.Fail<ParseUser>("Invalid username/password");
            return Task.FromResult(LogIn(username, record));
        }

        public static Task LogOutAsync()
        {
            CurrentUser = null;
            return Task.CompletedTask;
        }
    }

    /// <summary>Logs in the user tied to a Facebook account, creating it (with no fields yet) the first time.</summary>
    public static class ParseFacebookUtils
    {
        public static Task<ParseUser> LogInAsync(string userId, string accessToken, DateTime expiration)
        {
            if (ParseClient.Offline) return ParseClient.Fail<ParseUser>("No connection");
            if (string.IsNullOrEmpty(accessToken) || expiration < DateTime.Now) return ParseClient.Fail<ParseUser>("Invalid Facebook session");
            string username = "facebook" + userId;
            var users = ParseClient.Read();
            if (!users.TryGetValue(username, out var record))
            {
                var user = new ParseUser { Username = username };
                user.Store(true);
                return Task.FromResult(user);
            }
            return Task.FromResult(ParseUser.LogIn(username, record));
        }
    }

    public static class ParseCloud
    {
        public static Task<T> CallFunctionAsync<T>(string name, IDictionary<string, object> parameters)
        {
            if (ParseClient.Offline) return ParseClient.Fail<T>("No connection");
            if (name != "server_time") return ParseClient.Fail<T>("Unknown function " + name);
            return Task.FromResult((T)(object)DateTime.Now);
        }
    }

    public static class ParsePush
    {
        /// <summary>
        /// Nothing is recorded for the channel here; the Parse SDK adds it to the current
        /// installation's channels and saves that.
        /// </summary>
        public static Task SubscribeAsync(string channel) { return ParseClient.Offline ? ParseClient.Fail("No connection") : Task.CompletedTask; }
    }
}
