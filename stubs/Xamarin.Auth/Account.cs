// Stand-in for Xamarin.Auth's Account: a user name with a dictionary of string properties, which the
// platform account store keeps. Only the members the app calls.
using System.Collections.Generic;

namespace Xamarin.Auth
{
    public class Account
    {
        public Account(string username, IDictionary<string, string> properties)
        {
            Username = username;
            Properties = new Dictionary<string, string>(properties ?? new Dictionary<string, string>());
        }

        public string Username { get; set; }

        public Dictionary<string, string> Properties { get; }
    }
}
