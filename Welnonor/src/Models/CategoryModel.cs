/*
 * Category entity carrying a name and description on top of the base entity fields.
 */
namespace Welnonor.Models
{
    using Core.Models.Base;

    /// <summary>
    /// CATEGORY
    /// </summary>
    public class CategoryModel : BaseEntityModel
    {
        public string Name { get; set; }
        public string Description { get; set; }
    }
}
