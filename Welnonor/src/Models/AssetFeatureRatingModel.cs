/*
 * Data carrier linking asset, feature and account ids with a rating value and aggregate figures:
 * average, minimum, maximum and number of ratings.
 */
namespace Welnonor.Models
{
    public class AssetFeatureRatingModel
    {
        public int AssetId { get; set; }
        public int FeatureId { get; set; }
        public int AccountId { get; set; }

        public string Feature { get; set; }
        public string Description { get; set; }
        public decimal Rating { get; set; }
        public decimal AvgRating { get; set; }
        public decimal MinRating { get; set; }
        public decimal MaxRating { get; set; }
        public int NoRatings { get; set; }
    }
}
