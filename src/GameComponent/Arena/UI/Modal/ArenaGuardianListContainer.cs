/*
 * Fills a three-slot panel with the guardians of one alliance and draws a pick-count gauge for
 * each. Initialize keeps only guardians of the given alliance, sorts them by DisplayOrder
 * descending, fills slots 1, 2 and 3 in that order and records each id in _guardianIDList;
 * portrait and alliance background textures load asynchronously. Either UpdatePickCount overload
 * walks _guardianIDList in the same order, so each count lands in the slot of its own guardian.
 * Initialize must come first, or the updates find no ids and draw nothing.
 */
using Mana.Framework.GameComponent;
using Mana.Model.MasterData;
using Mana.Model.PlayerData;
using Mana.Resource;
using System;
using System.Collections.Generic;
using System.Linq;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Mana.GameComponent.Arena.UI.Modal
{
    public class ArenaGuardianListContainer : GameBehaviour
    {
        [SerializeField]
        private RawImage _guardianImage1;

        [SerializeField]
        private Text _guardianRubyNameText1;

        [SerializeField]
        private Text _guardianNameText1;

        [SerializeField]
        private Text _guardianPickCountText1;

        [SerializeField]
        private Image _guardianPickGaugeImage1;

        [SerializeField]
        private RawImage _guardianImage2;

        [SerializeField]
        private Text _guardianRubyNameText2;

        [SerializeField]
        private Text _guardianNameText2;

        [SerializeField]
        private Text _guardianPickCountText2;

        [SerializeField]
        private Image _guardianPickGaugeImage2;


        [SerializeField]
        private RawImage _guardianImage3;

        [SerializeField]
        private Text _guardianRubyNameText3;

        [SerializeField]
        private Text _guardianNameText3;

        [SerializeField]
        private Text _guardianPickCountText3;

        [SerializeField]
        private Image _guardianPickGaugeImage3;

        [SerializeField]
        private RawImage _bgImage;

        /// <summary>
        /// Ids are appended in slot order and never cleared, so a second Initialize adds more
        /// entries and the updates then also write them into slot 3.
        /// </summary>
        private List<uint> _guardianIDList = new List<uint>();

        /// <summary>
        /// With fewer than three guardians in the alliance the remaining slots keep their old
        /// content; with more, every one after the second goes to slot 3, and the last written
        /// wins.
        /// </summary>
        public void Initialize(uint allianceId, List<GuardianModel> guardianModelList)
        {
            // Starts at 1 to match the slot numbering used by the switch below.
            var count = 1;

            guardianModelList.Where(model => model.AllianceId == allianceId).OrderByDescending(a => a.DisplayOrder).ToList().ForEach(guardianModel =>
            {
                _guardianIDList.Add(guardianModel.ID);

                switch (count)
                {
                    case 1:
                        // The texture is set whenever the load emits, which can be after
                        // Initialize has returned.
                        ResourceManager.Instance.LoadAsyncTexture<Texture>(ResourceManager.TextureType.CharacterMedium, guardianModel.CharacterId).Subscribe(a =>
                        {
                            _guardianImage1.texture = a;
                        });
                        _guardianRubyNameText1.text = guardianModel.SubName;
                        _guardianNameText1.text = guardianModel.Name;
                        break;

                    case 2:
                        ResourceManager.Instance.LoadAsyncTexture<Texture>(ResourceManager.TextureType.CharacterMedium, guardianModel.CharacterId).Subscribe(a =>
                        {
                            _guardianImage2.texture = a;
                        });
                        _guardianRubyNameText2.text = guardianModel.SubName;
                        _guardianNameText2.text = guardianModel.Name;
                        break;

                    // Any count of 3 or above falls through to slot 3.
                    default:
                        ResourceManager.Instance.LoadAsyncTexture<Texture>(ResourceManager.TextureType.CharacterMedium, guardianModel.CharacterId).Subscribe(a =>
                        {
                            _guardianImage3.texture = a;
                        });
                        _guardianRubyNameText3.text = guardianModel.SubName;
                        _guardianNameText3.text = guardianModel.Name;
                        break;
                            
                }
                count++;
            });

            // The background is chosen by the alliance id itself, not by any guardian.
            ResourceManager.Instance.LoadAsyncTexture<Texture>(ResourceManager.TextureType.AllianceMedium, allianceId).Subscribe(a =>
            {
                _bgImage.texture = a;
            });
        }

        /// <summary>
        /// Counts, for each displayed guardian, how many history entries have its id. Example: 10
        /// entries, 4 of them for slot 1's guardian, maxCount 8, sets slot 1 to "4" and its gauge x
        /// scale to 0.5.
        /// </summary>
        public void UpdatePickCount(List<UserArenaChallengeHistoryModel> userArenaChallengeHistoryModelList, int maxCount)
        {
            // A maxCount of zero or less becomes 1 to avoid dividing by zero; the gauge then shows
            // the raw count, so 3 picks give an x scale of 3.
            if (maxCount <= 0)
            {
                maxCount = 1;
            }

            var count = 1;

            _guardianIDList.ForEach(guardianID =>
            {
                // An empty list yields 0 on either branch; the check only skips the LINQ count.
                var pickCount = userArenaChallengeHistoryModelList.Count > 0 ? userArenaChallengeHistoryModelList.Count(a => a.GuardianId == guardianID) : 0;

                switch (count)
                {
                    case 1:
                        _guardianPickCountText1.text = pickCount.ToString();

                        Vector3 scale1 = _guardianPickGaugeImage1.rectTransform.localScale;
                        // Only x is changed, keeping the gauge's y and z scale; nothing caps it at
                        // 1, so a count above maxCount stretches the gauge past full width.
                        scale1.x = (float)pickCount / (float)maxCount;
                        _guardianPickGaugeImage1.rectTransform.localScale = scale1;

                        break;

                    case 2:
                        _guardianPickCountText2.text = pickCount.ToString();

                        Vector3 scale2 = _guardianPickGaugeImage2.rectTransform.localScale;
                        scale2.x = (float)pickCount / (float)maxCount;
                        _guardianPickGaugeImage2.rectTransform.localScale = scale2;

                        break;

                    default:
                        _guardianPickCountText3.text = pickCount.ToString();

                        Vector3 scale3 = _guardianPickGaugeImage3.rectTransform.localScale;
                        scale3.x = (float)pickCount / (float)maxCount;
                        _guardianPickGaugeImage3.rectTransform.localScale = scale3;

                        break;
                }
                count++;
            });
        }

        /// <summary>
        /// Same slot and gauge logic as the history overload, but the count for each guardian comes
        /// from the statistics model.
        /// </summary>
        public void UpdatePickCount(UserArenaTotalStatisticsModel userArenaTotalStatisticsModel, int maxCount)
        {
            if (maxCount <= 0)
            {
                maxCount = 1;
            }

            var count = 1;

            _guardianIDList.ForEach(guardianID =>
            {
                // The count comes straight from the statistics model for each displayed hero id;
                // a null model counts 0.
                var pickCount = userArenaTotalStatisticsModel == null ? 0 : userArenaTotalStatisticsModel.GetChoiceCount(guardianID);

                switch (count)
                {
                    case 1:
                        _guardianPickCountText1.text = pickCount.ToString();

                        Vector3 scale1 = _guardianPickGaugeImage1.rectTransform.localScale;
                        // Example: GetChoiceCount returning 6 with maxCount 12 sets the x scale to
                        // 0.5.
                        scale1.x = (float)pickCount / (float)maxCount;
                        _guardianPickGaugeImage1.rectTransform.localScale = scale1;

                        break;

                    case 2:
                        _guardianPickCountText2.text = pickCount.ToString();

                        Vector3 scale2 = _guardianPickGaugeImage2.rectTransform.localScale;
                        scale2.x = (float)pickCount / (float)maxCount;
                        _guardianPickGaugeImage2.rectTransform.localScale = scale2;

                        break;

                    // Guardians from the third onward all write into slot 3.
                    default:
                        _guardianPickCountText3.text = pickCount.ToString();

                        Vector3 scale3 = _guardianPickGaugeImage3.rectTransform.localScale;
                        scale3.x = (float)pickCount / (float)maxCount;
                        _guardianPickGaugeImage3.rectTransform.localScale = scale3;

                        break;
                }
                count++;
            });

        }
    }
}
