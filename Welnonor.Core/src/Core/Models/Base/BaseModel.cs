/*
 * Empty base class with no members, which BaseEntityModel extends.
 */
namespace Welnonor.Core.Models.Base
{
    public class BaseModel
    {

    }
}
