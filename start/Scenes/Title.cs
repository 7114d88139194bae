// The title scene's file: the device migration controller's three SNS window prefabs, and the modal windows the
// title's window manager holds (support, terms, download confirm, out of disk, cache clear confirm and done, the common
// window).
using System.Collections.Generic;
using Mana.GameComponent.Common.UI.DeviceMigrate;
using Mana.GameComponent.Common.UI;
using Mana.GameComponent.Title.Modal;
using UnityEngine;

namespace Mana.Start
{
    public static partial class SceneLayouts
    {
        static void Title(SceneWiring wiring, GameObject root)
        {
            wiring
                .Prefab("SNSMigrateController._deviceMigrateSNSListModalWindowPrefab", typeof(DeviceMigrateSNSModalWindow))
                .Prefab("SNSMigrateController._deviceMigrateSNSCooperationReleaseModalWindowPrefab", typeof(SNSUnLinkConfirmWindow))
                .Prefab("SNSMigrateController._deviceMigrateSNSCooperationConfirmModalWindowPrefab", typeof(DeviceMigrateSNSConfirmWindow))
                .Override("ModalWindowManager._modalWindowPrefabList", owner => new List<GameObject>
                {
                    wiring.BuildPrefab(typeof(TitleSupportModalWindow)),
                    wiring.BuildPrefab(typeof(TermsOfServiceConfirmModalWindow)),
                    wiring.BuildPrefab(typeof(AssetDownloadConfirmModalWindow)),
                    wiring.BuildPrefab(typeof(AssetDownloadOutOfDiskModalWindow)),
                    wiring.BuildPrefab(typeof(DeleteCacheConfirmModalWindow)),
                    wiring.BuildPrefab(typeof(DeleteCacheCompleteModalWindow)),
                    // The game platform's sign-in error (the achievements button).
                    wiring.BuildPrefab(typeof(CommonModalWindow)),
                });
        }
    }
}
