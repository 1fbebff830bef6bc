/*
 * Holds the Microsoft Graph base URL and a single string of scopes separated by spaces.
 */
using System;
using System.Linq.Expressions;
using System.Reflection;

namespace DravaFen.Features.MSAL
{
    [Obfuscation(Exclude = true)]
    public class MSGraphApiConfig
    {
        public string MSGraphBaseUrl { get; set; }
        public string Scopes { get; set; }
        public MSGraphApiConfig()
        {
        }
        /// <summary>
        /// For "a b" this gives ["a", "b"]; two spaces in a row give an empty entry.
        /// </summary>
        public string[] ScopesArray { get => Scopes.Split(' ');}

    }
}
