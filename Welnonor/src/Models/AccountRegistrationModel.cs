/*
 * Sign-up data for a new account; one field takes either an email or a phone number, and the birth
 * date is non-nullable.
 */
using System;

namespace Welnonor.Models
{
    public class AccountRegistrationModel
    {
        public string EmailOrPhoneNumber { get; set; }
        public string Username { get; set; }
        public string Password { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public GenderEnum Gender { get; set; }
        public DateTime DateOfBirth { get; set; }
        public string LanguageCulture { get; set; }
    }
}
