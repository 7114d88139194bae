/*
 * Holds one inventory entry of a player, set once by the constructor; the item id and count live
 * in GuardProperty wrappers, while ID and ItemType are plain auto-properties.
 */
using GuardProperty;

namespace Mana.Model.PlayerData {
    public class UserItemModel
    {
        public UserItemModel() {}

        public UserItemModel(uint id, uint itemID, UserItem.UserItemType itemType, int num) 
        {

            ID      = id;
            ItemID  = itemID;
            ItemType     = itemType;
            Num     = num;
        }

        public uint ID { get; private set; }

        private GuardUint _ItemID = new GuardUint();
        public uint ItemID {
            get { return _ItemID; }
            private set { _ItemID.Value = value; }
        }

        public UserItem.UserItemType ItemType { get; private set; }

        private GuardInt _Num = new GuardInt();
        public int Num {
            get { return _Num; }
            private set { _Num.Value = value; }
        }
    }
}
