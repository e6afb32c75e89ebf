/*
 * Typed user profile with the same fields as ProfileDataModel. Here Gender is an enum and
 * Birthdate and Age are values rather than strings.
 */
using System;

namespace Assets.Renvetra.Topaz.Login.Models
{

    public class ProfileData
    {
        public string Sub { get; set; }
        public string Username { get; set; }
        public string Name { get; set; }
        public string FamilyName { get; set; }
        public string GivenName { get; set; }
        public string MiddleName { get; set; }
        public string Nickname { get; set; }
        public string PictureUrl { get; set; }
        public string Website { get; set; }
        public Genders Gender;
        /// <summary>
        /// A DateTime is a value type, so an unset birthdate reads as DateTime.MinValue, not null.
        /// </summary>
        public DateTime Birthdate { get; set; }
        public int Age { get; set; }
        public string Zoneinfo { get; set; }
        public string Locale { get; set; }
        public string Country { get; set; }
        public string City { get; set; }
        public string Bio { get; set; }

        public enum Genders
        {
            Male,
            Female,
            Undefined,
            Other
        }
    }
}
