/*
 * Enumerations shared by the models for visibility, registration mode, gender, and
 * account-to-entity interactions and relationships.
 */
namespace Welnonor.Models
{
    public enum EntityVisibilityEnum
    {
        Everyone,
        Nobody,
        OnlyMyFriends
    }

    public enum AccountRegistrationMode
    {
        ByEmail, 
        ByPhoneNumber, 
        ByUsername
    }

    public enum GenderEnum
    {
        M, // Male      
        F, // Female
        T, // Trans
        N  // Not Specified
    }

    public enum AccountEntityInteractionType
    {
        None,
        Views,
        Registration
    }

    /// <summary>
    /// Values are distinct powers of two, so they can be combined bitwise, for example Member |
    /// Owner gives 17.
    /// </summary>
    public enum AccountEntityRelationshipType
    {
        None = 0, 
        Member = 1, 
        Follower = 2, 
        Favorite = 4, 
        Editor = 8, 
        Owner = 16
    }
}
