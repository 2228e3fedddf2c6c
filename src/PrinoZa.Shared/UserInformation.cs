/*
 * Holds a user's display name, principal name and Guid ID, named in lower camel case.
 */
using System;

namespace PrinoZa.Shared.Models
{
    public class UserInformation
    {
        public string displayName { get; set; }
        public string userPrincipalName { get; set; }
        public Guid id { get; set; }
    }
}
