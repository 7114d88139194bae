/*
 * GachaTicket is the only member and, at 0, the default.
 */
namespace Mana.Model.UserItem
{
    public enum UserItemType
    {
        GachaTicket = 0,
    }
}
