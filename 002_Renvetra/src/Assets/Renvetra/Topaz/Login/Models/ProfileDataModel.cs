/*
 * Raw profile reply that GetProfileRequest decodes. Property names follow the reply's lowercase
 * JSON keys, most of them OpenID Connect standard claim names. Gender and birthdate stay plain
 * strings.
 */
namespace Assets.Renvetra.Topaz.Login.Models
{
    public class ProfileDataModel
    {
        public string sub { get; set; }
        public string preferred_username { get; set; }
        public string name { get; set; }
        public string family_name { get; set; }
        public string given_name { get; set; }
        public string middle_name { get; set; }
        public string nickname { get; set; }
        public string picture { get; set; }
        public string website { get; set; }
        public string gender { get; set; }
        public string birthdate { get; set; }
        public string zoneinfo { get; set; }
        public string locale { get; set; }
        public string country { get; set; }
        public string city { get; set; }
        public string bio { get; set; }
    }
}
