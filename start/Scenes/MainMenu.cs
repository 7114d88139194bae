// The main menu scene's file (the part the title's way in needs): the device migration controller's three SNS window
// prefabs, the present box list's cell prefab, and the texts' localization beside each Text.
using Mana.GameComponent.Common.UI.DeviceMigrate;
using Mana.GameComponent.MainMenu.UI;
using UnityEngine;

namespace Mana.Start
{
    public static partial class SceneLayouts
    {
        static void MainMenu(SceneWiring wiring, GameObject root)
        {
            wiring
                .Prefab("SNSMigrateController._deviceMigrateSNSListModalWindowPrefab", typeof(DeviceMigrateSNSModalWindow))
                .Prefab("SNSMigrateController._deviceMigrateSNSCooperationReleaseModalWindowPrefab", typeof(SNSUnLinkConfirmWindow))
                .Prefab("SNSMigrateController._deviceMigrateSNSCooperationConfirmModalWindowPrefab", typeof(DeviceMigrateSNSConfirmWindow))
                .Prefab("PresentBoxListView._itemCellPrefab", typeof(PresentBoxListCellView))
                .Sibling("Text", typeof(Mana.GameComponent.Common.UI.UGUICustom.TextLocalization));
        }
    }
}
