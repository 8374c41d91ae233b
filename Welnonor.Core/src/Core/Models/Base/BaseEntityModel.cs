/*
 * Gives models derived from the empty base an integer Id.
 */
namespace Welnonor.Core.Models.Base
{
    public class BaseEntityModel : BaseModel
    {
        public int Id { get; set; }

    }
}
