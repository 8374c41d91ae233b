/*
 * Holds an account's profile as shown in the client and derives display strings from it. Equality,
 * hashing and the == and != operators all go by AccountGuid alone, so two instances with the same
 * guid count as the same account whatever their other fields. The extension class builds the full
 * name with age and the last-online text, which the FullName and FormattedLastOnline properties
 * expose; both read the current clock, so their values change over time.
 */
using System;
using Welnonor.Core.Extensions;
using Welnonor.Core.Models.Common;

namespace Welnonor.Models
{
    public class AccountProfileModel : IEquatable<AccountProfileModel>
    {
        public string AccountGuid { get; set; }
        public string Username { get; set; }
        public string Email { get; set; }
        public string PhoneNumber { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public GenderEnum Gender { get; set; }
        public DateTime? DateOfBirth { get; set; }
        public string LanguageCulture { get; set; }

        public string ProfileImageUrl { get; set; }
        public string CoverImageUrl { get; set; }
        public string MarkerImageUrl { get; set; }

        public int RewardPoints { get; set; }
        public int NoFollowers { get; set; }
        public int NoFollowings { get; set; }
        public int NoFavoriteAssets { get; set; }
        public int NoGroups { get; set; }
        public int NoReviews { get; set; }
        public int NoPhotos { get; set; }

        public bool IsOnline { get; set; }
        public DateTime LastLoginDateUtc { get; set; }
        public DateTime LastActivityDateUtc { get; set; }

        public AddressModel LastLocation { get; set; }
        public int LastRewardPoints { get; set; }
        public decimal LastDistance { get; set; }
        public string FormattedLastLocation
        {
            get
            {
                return LastLocation.FormattedLastLocation(LastDistance);
                }
        }

        public string FormattedLastOnline
        {
            get { return AccountProfileExtensions.FormattedLastOnline(this); }
        }

        public string FullName
        {
            get { return AccountProfileExtensions.FullName(this); }
        }

        /// <summary>
        /// Builds a new instance by assigning the listed properties, so the copy compares equal to
        /// the source through AccountGuid.
        /// </summary>
        public AccountProfileModel Clone()
        {
            return new AccountProfileModel
            {
                AccountGuid = AccountGuid,
                Username = Username,
                Email = Email,
                PhoneNumber = PhoneNumber,
                FirstName = FirstName,
                LastName = LastName,
                Gender = Gender,
                DateOfBirth = DateOfBirth,
                ProfileImageUrl = ProfileImageUrl,
                CoverImageUrl = CoverImageUrl,
                RewardPoints = RewardPoints,
                NoFollowers = NoFollowers,
                NoFollowings = NoFollowings,
                NoFavoriteAssets = NoFavoriteAssets,
                NoReviews = NoReviews,
                NoGroups = NoGroups,
                IsOnline = IsOnline,
                LastLoginDateUtc = LastLoginDateUtc,
                LastActivityDateUtc = LastActivityDateUtc,
                LastLocation = LastLocation,
                LastRewardPoints = LastRewardPoints,
                LastDistance = LastDistance
            };
        }

        #region Equality members
        /// <summary>
        /// Two profiles are equal when their AccountGuid strings match ordinally; two profiles
        /// whose guids are both null are also equal.
        /// </summary>
        public bool Equals(AccountProfileModel other)
        {
            if (ReferenceEquals(this, other))
            {
                return true;
            }

            return other != null && string.Equals(AccountGuid, other.AccountGuid);
        }

        public override bool Equals(object obj)
        {
            // The as cast turns null or any non-profile object into null, which the null check
            // then rejects; derived instances still compare by guid.
            return Equals(obj as AccountProfileModel);
        }

        public override int GetHashCode()
        {
            // Hashes the same field Equals compares, keeping dictionary and set lookups
            // consistent; a null guid hashes to 0.
            return AccountGuid?.GetHashCode() ?? 0;
        }

        public static bool operator ==(AccountProfileModel left, AccountProfileModel right)
        {
            // object.Equals handles null on either side before calling the overridden Equals, so
            // null == null is true.
            return Equals(left, right);
        }

        public static bool operator !=(AccountProfileModel left, AccountProfileModel right)
        {
            return !Equals(left, right);
        }
        #endregion
    }

    public static class AccountProfileExtensions
    {
        public static string FullName(this AccountProfileModel accountProfile)
        {
            var result = "";
            // With both names present the result is "First Last"; otherwise the single present
            // name is used, and with neither the result stays empty.
            if (!accountProfile.FirstName.IsEmpty() && !accountProfile.LastName.IsEmpty())
            {
                result = string.Format("{0} {1}", accountProfile.FirstName, accountProfile.LastName);
            }
            else
            {
                if (!accountProfile.FirstName.IsEmpty())
                {
                    result = accountProfile.FirstName;
                }
                if (!accountProfile.LastName.IsEmpty())
                {
                    result = accountProfile.LastName;
                }
            }
            if (accountProfile.DateOfBirth.HasValue)
            {
                var today = DateTime.Today;
                // Year difference, minus one if this year's birthday is still ahead: born in June,
                // checked in March 24 years later, gives 24, then the birth date is after today
                // minus 24 years, so age becomes 23.
                var age = today.Year - accountProfile.DateOfBirth.Value.Year;
                if (accountProfile.DateOfBirth.Value > today.AddYears(-age)) age--;

                // An age of 0 or less, as for a birth date under a year ago or in the future, adds
                // no suffix; otherwise the result reads like "First Last (23)".
                if (age > 0)
                {
                    result = string.Format("{0} ({1})", result, age);
                }
            }

            return result;
        }

        public static string FormattedLastOnline(this AccountProfileModel accountProfile)
        {
            if (accountProfile.IsOnline)
            {
                return "Online".Translate();
            }

            // The translated "Ago" text is passed through Fmt with an empty argument and trimmed,
            // then appended after each relative time.
            var last = "Ago".Translate().Fmt(string.Empty).Trim();
            var result = "";

            // Whole minutes since last activity, truncated toward zero; zero or negative values,
            // such as activity within the last minute or a future timestamp, fall to the date
            // branch.
            var minutes = (int) (DateTime.UtcNow - accountProfile.LastActivityDateUtc).TotalMinutes;
            if (minutes > 0 && minutes < 60)
            {
                result = string.Format("{0}m {1}", minutes, last);
            }
            else if (minutes >= 60 && minutes < 24*60)
            {
                var hours = minutes/60;
                var mins = minutes - hours*60;

                result = string.Format("{0}h, {1}m {2}", hours, mins, last);
            }
            else if (minutes >= 24*60 && minutes < (30*24*60))
            {
                // Example: 1,500 minutes gives days 1, hours (1,500 − 1,440)/60 = 1 and mins 0, so
                // "1d, 1h, 0m" plus the suffix.
                var days = minutes/(24*60);
                var hours = (minutes - days*24*60)/60;
                var mins = minutes - days*24*60 - hours*60;

                result = string.Format("{0}d, {1}h, {2}m {3}", days, hours, mins, last);
            }
            else
            {
                // From 30 days (43,200 minutes) on, and for non-positive minutes, the date of last
                // activity is shown instead of a relative time.
                result = accountProfile.LastActivityDateUtc.ToString("dd MMM yyyy");
            }

            // Every offline case is prefixed with the translated "LastOnline" label, as in
            // "<label>: 5m <ago>".
            var formatOnline = "LastOnline".Translate();
            return string.Format("{0}: {1}", formatOnline, result);
        }
    }
}
