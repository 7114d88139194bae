/*
 * Chooses the CPU player's next action by dry-run search. Each candidate attack, card use,
 * guardian power use and turn end is applied to a deep clone of the battle and scored by the
 * Evaluator. _Think gathers and prunes the candidates for one level, then calls itself on each
 * survivor's resulting state until the depth limit. This builds step sequences, and each sequence
 * is ranked by the score of its last step. Think runs the search on its own clone and returns the
 * first step of the winning sequence. Every simulation goes through _Action, which points the one
 * shared BattleLogicForDryRun at a new clone before acting, so the search acts only on clones.
 */
using System.Collections.Generic;
using System.Linq;
using Mana.Library;
using Mana.Model.Battle.Command;
using Mana.Model.Battle.Skill;
using Mana.Model.Card;
using Mana.Model.MasterData;
using Mana.Repository.MasterData;

namespace Mana.Model.Battle.CPU
{
    /// <summary>
    /// The search goes two levels deep (_MAX_ACTION_NUM). At each level, each card and the guardian
    /// power keep at most their best three targets, and at most ten candidates in total go on to
    /// the next level.
    /// </summary>
    public class EvaluationFunctionAILogic : CPUAILogicBase
    {
        /// <summary>
        /// 計算回数
        /// </summary>
        private const int _MAX_ACTION_NUM = 2;
        /// <summary>
        /// 計算数(カード用、ガーディアンパワー用)
        /// </summary>
        private const int _MAX_THINK_NUM_FOR_CARD_AND_GUARIDAN_POWER = 3;
        /// <summary>
        /// 計算対象数
        /// </summary>
        private const int _MAX_PICK_UP_NUM = 10;

        /// <summary>
        /// Supplies a new seed to every DeepClone call, so each simulated state is cloned with its
        /// own seed.
        /// </summary>
        private System.Random                       _randomForDryRun;
        /// <summary>
        /// Scores a BattleInfo. Only its TotalPoint is read, and every ranking below treats a
        /// higher value as better for the CPU.
        /// </summary>
        private Evaluator                           _evaluator;
        /// <summary>
        /// One instance is shared by every simulation; _Action calls SetBattleInfo on it before
        /// each action, so it works on the clone that action made.
        /// </summary>
        private BattleLogicForDryRun                _battleLogicForDryRun;
        private CpuFeatureModel                     _cpuFeatureModel;

        /// <summary>
        /// 初期化
        /// </summary>
        public EvaluationFunctionAILogic()
            : this(new CpuFeatureRepository().CreateById(1)) { }

        /// <summary>
        /// Builds the Evaluator from the given feature model; the parameterless constructor passes
        /// the model that CpuFeatureRepository creates for id 1.
        /// </summary>
        public EvaluationFunctionAILogic(CpuFeatureModel cpuFeatureModel)
        {
            _cpuFeatureModel = cpuFeatureModel;
            _randomForDryRun = new System.Random();
            _evaluator = new Evaluator(cpuFeatureModel);
            // Created with null; it only gets a battle state through SetBattleInfo in _Action.
            _battleLogicForDryRun = new BattleLogicForDryRun(null);
        }

        /// <summary>
        /// CPUの考え
        /// </summary>
        /// <param name="battleInfo"></param>
        /// <returns></returns>
        public override CPUActionInfo Think(BattleInfo battleInfo)
        {

            // dryRun計算
            var cloneCache = new CloneCache();
            // Searching from a clone leaves the live battle as it is; _Action then clones this
            // clone again for each candidate.
            var battleInfoForDryRun = battleInfo.DeepClone(cloneCache, _randomForDryRun.Next());
            // Depth starts at 1 and the try counter at 0. The result is the winning step sequence,
            // so element 0 is the action to take now.
            var actionResultList = _Think(battleInfoForDryRun, 1, 0);

            // 最大評価値のものから選択
            return actionResultList[0].CpuActionInfo;
        }

        /// <summary>
        /// Simulates one candidate on a new clone of battleInfo and returns it with the clone's
        /// score. battleInfo itself is only cloned, so sibling candidates all start from the same
        /// state.
        /// </summary>
        private CPUActionResult _Action(
            CPUActionInfo cpuActionInfo,
            BattleInfo battleInfo,
            int actionNum,
            int actionTryNum)
        {

            var cloneCache = new CloneCache();
            var battleInfoForDryRun = battleInfo.DeepClone(cloneCache, _randomForDryRun.Next());
            var cpuUser = battleInfoForDryRun.OpponentUser;

            // Must come before the switch; otherwise the shared dry-run logic would act on the
            // previous candidate's clone.
            _battleLogicForDryRun.SetBattleInfo(battleInfoForDryRun);

            Queue<LogicResultDataBase> logicResultDataBaseQueue = new Queue<LogicResultDataBase>();

            // If the action type matches no case, the empty queue created above stays in place and
            // the clone is scored as cloned.
            switch (cpuActionInfo.CpuAction)
            {
                case CPUAction.Attack: // 攻撃
                    logicResultDataBaseQueue = _battleLogicForDryRun.Attack(
                        cpuUser.UserId,
                        cpuActionInfo.AttackerFieldIndex,
                        cpuActionInfo.DropBattleTargetInfo,
                        battleInfoForDryRun
                    );
                    break;

                case CPUAction.UseCard: // カード使用

                    logicResultDataBaseQueue = _battleLogicForDryRun.ValidateUseCard(
                        Config.Card.SequentialID.CPU_DUMMY_START_ID,
                        cpuUser.UserId,
                        cpuActionInfo.UseCardInfo,
                        cpuActionInfo.DropBattleTargetInfo,
                        battleInfoForDryRun
                    );

                    // A null result from ValidateUseCard is the pass case. If a queue is returned,
                    // UseCard is skipped, and that queue is what the assertion loop below checks.
                    if (logicResultDataBaseQueue == null)
                    {
                        logicResultDataBaseQueue = _battleLogicForDryRun.UseCard(
                            Config.Card.SequentialID.CPU_DUMMY_START_ID,
                            cpuUser.UserId,
                            cpuActionInfo.UseCardInfo,
                            cpuActionInfo.DropBattleTargetInfo,
                            cpuActionInfo.ChoiceBattleTargetInfo,
                            battleInfoForDryRun
                        );
                    }
                    break;

                case CPUAction.UseGuardianPower: // ガーディアンパワー使用

                    logicResultDataBaseQueue = _battleLogicForDryRun.UseGuardianPower(
                        cpuUser.UserId,
                        cpuUser.GuardianPowerSkill,
                        cpuActionInfo.DropBattleTargetInfo,
                        battleInfoForDryRun
                    );
                    break;

                case CPUAction.TurnEnd: // ターン終了

                    logicResultDataBaseQueue = _battleLogicForDryRun.TurnEnd(
                        cpuUser.UserId,
                        false,
                        battleInfoForDryRun
                    );
                    break;
            }

            // Asserts that no step of the simulation reports BATTLE_SCENE_NOT_YOUR_TURN, and tags
            // a failure with the action type.
            for (int i = 0; i < logicResultDataBaseQueue.Count; i++)
            {
                var logicResultDataBase = logicResultDataBaseQueue.ElementAt(i);
                MANA_ASSERT.IsFalse(
                    logicResultDataBase.name == "BATTLE_SCENE_NOT_YOUR_TURN",
                    Config.ErrorCode.UNEXPECTED_VALUE,
                    string.Format("action:{0}", cpuActionInfo.CpuAction.ToString())
                );
            }

            // The score covers the whole state after the action, not just the action's own gain,
            // so results from different levels compare directly.
            int point = _evaluator.Evaluate(battleInfoForDryRun).TotalPoint;
            return new CPUActionResult(cpuActionInfo, battleInfoForDryRun, actionNum, actionTryNum, point);
        }

        /// <summary>
        /// Builds the candidates for one level, prunes them, then either stops or recurses.
        /// actionResultList holds the steps already taken to get here, and the returned list is the
        /// full chosen sequence, whose last step's score ranks it.
        /// </summary>
        private List<CPUActionResult> _Think(
            BattleInfo battleInfo,
            int actionNum,
            int actionTryNum,
            List<CPUActionResult> actionResultList = null)
        {

            var selfUser = battleInfo.SelfUser;
            var cpuUser = battleInfo.OpponentUser;

            // Shared by all card and guardian power loops below; it walks the field slots and
            // users inside a BattleTargetInfo.
            var battleTargetInfoIterator = new BattleTargetInfoIterator(battleInfo);
            List<CPUActionResult> tempActionResultList = new List<CPUActionResult>();

            if (actionResultList == null)
            {
                actionResultList = new List<CPUActionResult>();
            }

            // 攻撃
            var attackerList = cpuUser.AliveUserCardList().Where(
                c => c.CanAttack() && c.GetCurrentPower() != 0 // waiting状態、攻撃力0のモンスターは攻撃しない
            ).ToList();
            // Makes one attack candidate per eligible attacker. The target is not searched but
            // fixed to the defender that the taunt rules pick.
            for (int i = 0; i < attackerList.Count; i++)
            {
                var lifeModel = AttackTargetFinder.GetDefenderLifeModelAffectedByTaunt(cpuUser.GetCreatureUserCardByFieldIndex(attackerList[i].FieldIndex), battleInfo);
                BattleTargetInfo battleTargetInfo;
                var battleUser = lifeModel as BattleUser;

                // A guardian defender is targeted by user id, and a creature defender by its field
                // slot on the self user's side.
                if (battleUser != null) // モンスター以外の場合
                {
                    battleTargetInfo = new BattleTargetInfo(cpuUser.UserId, selfUser.UserId);
                }
                else // モンスターの場合
                {
                    var userCard = (UserCard)lifeModel;
                    var fieldIndex = userCard.FieldIndex;
                    battleTargetInfo = new BattleTargetInfo(cpuUser.UserId, new TargetFieldArea(fieldIndex, selfUser.UserId));
                }

                var cpuActionInfo = CPUActionInfo.CreateAttackAction(attackerList[i].FieldIndex, battleTargetInfo);
                // actionTryNum++ passes the current value and then raises the parameter, so each
                // attack gets a different try number.
                var actionResult = _Action(cpuActionInfo, battleInfo, actionNum, actionTryNum++);
                tempActionResultList.Add(actionResult);
            }

            // カード使用
            var useableCardInfoList = cpuUser.CardInfoListInHand.Where(c => battleInfo.OpponentUser.CurrentMana >= c.Cost).ToList();
            // Affordability is checked only against the CPU user's current mana. Each card's drop
            // targets are expanded into one or more candidates before that card's list is pruned.
            for (int i = 0; i < useableCardInfoList.Count(); i++)
            {
                var cardInfo = useableCardInfoList.ElementAt(i);

                var skillTarget = SkillTargetFactory.Build(cardInfo.TargetType);
                var dropTargetBattleTargetInfo = skillTarget.GetBattleTargetInfo(battleInfo, cpuUser.UserId, 9999u);

                List<CPUActionResult> tempCardActionResultList = new List<CPUActionResult>();

                // TargetSkillTargetの取得
                var targetSkillTarget = cardInfo.GetChoiceSkillTarget();

                // ドロップ対象(フィールド/ガーディアン)内の要素数だけCPUActionResultを作成
                battleTargetInfoIterator.ForEachFieldIndex(dropTargetBattleTargetInfo, (uint dropTargetUserId, uint dropTargetFieldIndex) =>
                {
                    // Each field slot in the drop area becomes its own single-slot drop target, so
                    // a card that can go into three slots gets at least three simulations.
                    var dropBattleTargetInfo = new BattleTargetInfo(cpuUser.UserId, new TargetFieldArea(dropTargetFieldIndex, dropTargetUserId));

                    if (targetSkillTarget != null)
                    {
                        // The try counter is passed here without being raised, so all candidates
                        // of one card share its value.
                        tempCardActionResultList.AddRange(_ThinkUseCardWithChoice(battleInfo, cardInfo, dropBattleTargetInfo, cpuUser, battleTargetInfoIterator, targetSkillTarget, actionNum, actionTryNum));
                    }
                    else
                    {
                        tempCardActionResultList.AddRange(_ThinkUseCardWithoutChoice(battleInfo, cardInfo, dropBattleTargetInfo, actionNum, actionTryNum));
                    }
                });

                // ドロップ対象(ユーザー)内の要素数だけCPUActionResultを作成
                battleTargetInfoIterator.ForEachBattleUser(dropTargetBattleTargetInfo, (BattleUser dropBattleUser) =>
                {
                    // Drop targets that are users rather than slots are handled here, with one
                    // candidate per user.
                    var dropBattleTargetInfo = new BattleTargetInfo(cpuUser.UserId, dropBattleUser.UserId);

                    if (targetSkillTarget != null)
                    {
                        tempCardActionResultList.AddRange(_ThinkUseCardWithChoice(battleInfo, cardInfo, dropBattleTargetInfo, cpuUser, battleTargetInfoIterator, targetSkillTarget, actionNum, actionTryNum));
                    }
                    else
                    {
                        tempCardActionResultList.AddRange(_ThinkUseCardWithoutChoice(battleInfo, cardInfo, dropBattleTargetInfo, actionNum, actionTryNum));
                    }
                });


                // 評価値が高い順にソート
                tempCardActionResultList.Sort((CPUActionResult a, CPUActionResult b) =>
                {
                    // Subtraction gives descending order: with a = 5 and b = 8 this returns 3, so
                    // the 8-point result comes first, and the first three are then kept.
                    return b.Point - a.Point;
                });

                // 上位x件だけを取得
                tempCardActionResultList = tempCardActionResultList.GetRange(0, System.Math.Min(_MAX_THINK_NUM_FOR_CARD_AND_GUARIDAN_POWER, tempCardActionResultList.Count));

                // actionResultListを結合
                tempActionResultList.AddRange(tempCardActionResultList);
            }

            // Guardianスキル
            if (cpuUser.CanUseGuardianPower())
            {
                var guardianPowerSkill = cpuUser.GuardianPowerSkill;

                // Guardian power targets are built the same way as card drop targets, but each
                // slot or user maps straight to one _Action call, with no choice step.
                var skillTarget = SkillTargetFactory.Build(guardianPowerSkill.targetType);
                var targetBattleTargetInfo = skillTarget.GetBattleTargetInfo(battleInfo, cpuUser.UserId, 9999u);

                List<CPUActionResult> tempActionResultForGuardianPowerList = new List<CPUActionResult>();

                battleTargetInfoIterator.ForEachFieldIndex(targetBattleTargetInfo, (uint targetUserId, uint targetFieldIndex) =>
                {
                    var targetFieldArea = new TargetFieldArea(targetFieldIndex, targetUserId);

                    var battleTargetInfo = new BattleTargetInfo(cpuUser.UserId, targetFieldArea);

                    var cpuActionInfo = CPUActionInfo.CreateUseGuardianPowerAction(battleTargetInfo);
                    // The lambda captures the actionTryNum parameter itself, so the increments
                    // made here carry over past the loop and into the turn-end simulation.
                    tempActionResultForGuardianPowerList.Add(_Action(cpuActionInfo, battleInfo, actionNum, actionTryNum++));
                });

                battleTargetInfoIterator.ForEachBattleUser(targetBattleTargetInfo, (BattleUser targetUser) =>
                {
                    var battleTargetInfo = new BattleTargetInfo(cpuUser.UserId, targetUser.UserId);

                    var cpuActionInfo = CPUActionInfo.CreateUseGuardianPowerAction(battleTargetInfo);
                    tempActionResultForGuardianPowerList.Add(_Action(cpuActionInfo, battleInfo, actionNum, actionTryNum++));
                });



                // 評価値が高い順にソート
                tempActionResultForGuardianPowerList.Sort((CPUActionResult a, CPUActionResult b) =>
                {
                    return b.Point - a.Point;
                });

                // 上位x件だけを取得
                tempActionResultForGuardianPowerList = tempActionResultForGuardianPowerList.GetRange(0, System.Math.Min(_MAX_THINK_NUM_FOR_CARD_AND_GUARIDAN_POWER, tempActionResultForGuardianPowerList.Count));

                // actionResultListを結合
                tempActionResultList.AddRange(tempActionResultForGuardianPowerList);
            }

            // ターン終了
            var turnEndActionInfo = CPUActionInfo.CreateTurnEndAction();
            // Turn end is always simulated, because its score is the bar the best candidate must
            // beat below.
            var turnEndActionResult = _Action(turnEndActionInfo, battleInfo, actionNum, actionTryNum++);

            // 行動できない場合はターンエンドをリストに入れる
            if (tempActionResultList.Count == 0)
            {
                // With nothing else to do, the sequence ends with turn end; at depth 1 this makes
                // turn end the action Think returns.
                actionResultList.Add(turnEndActionResult);
                return actionResultList;
            }

            // 計算数が多い場合は削る
            // 最も評価値が高いものだけを残す
            tempActionResultList.Sort((CPUActionResult a, CPUActionResult b) =>
            {
                return b.Point - a.Point;
            });
            // Keeps the ten highest overall. For example, 4 attacks, 3 results for each of two
            // cards and 3 guardian power results make 13, so the three lowest are dropped.
            tempActionResultList = tempActionResultList.GetRange(0, System.Math.Min(_MAX_PICK_UP_NUM, tempActionResultList.Count));

            // ターン終了が一番だったら処理を抜ける
            var maxPointActionResult = tempActionResultList.Max(a => a.Point);
            // The comparison is <=, so a tie goes to turn end: if the best candidate and turn end
            // both score 40, the sequence stops here with turn end.
            if (maxPointActionResult <= turnEndActionResult.Point)
            {
                actionResultList.Add(turnEndActionResult);
                return actionResultList;
            }


            // rest再起
            var resultActionResultList = new List<List<CPUActionResult>>();

            // This branch runs only when actionNum is 2 or more, the depth limit. With no earlier
            // steps, the pruned list itself is returned as the sequence. Otherwise the best
            // candidate at this depth is appended to the accumulated steps and returned.
            if (actionNum >= _MAX_ACTION_NUM)
            {
                // 計算回数が最大ならば、評価値が高いものだけを返す
                if (actionResultList.Count == 0)
                {
                    // The whole pruned list is treated as one sequence. After the ranking below it
                    // is returned as it is, so its first element is this level's best candidate.
                    resultActionResultList.Add(tempActionResultList);
                }
                else
                {
                    // Ends the sequence with this level's best candidate; nothing past the depth
                    // limit is searched.
                    actionResultList.Add(tempActionResultList[0]);

                    return actionResultList;
                }
            }
            else
            {
                // 再起的に処理を呼んでactionResultList配列を返却する。
                for (int i = 0; i < tempActionResultList.Count; i++)
                {
                    // Each branch gets its own copy, so steps added by one recursive call do not
                    // leak into its siblings.
                    var tempActionResultListForArgument = actionResultList.ToList(); // コピー
                    tempActionResultListForArgument.Add(tempActionResultList[i]);

                    // Recursion continues from the candidate's simulated state, so the next level
                    // acts on the board as it would be after this step.
                    var tempActionResultForParamList = _Think(tempActionResultList[i].ResultBattleInfo, actionNum + 1, actionTryNum, tempActionResultListForArgument);
                    resultActionResultList.Add(tempActionResultForParamList);
                }
            }

            // ポイントが高いactionのみを返す
            resultActionResultList.Sort((List<CPUActionResult> a, List<CPUActionResult> b) =>
            {
                // Sequences are ranked only by their last step's score, which is the state after
                // all of the steps. For example, [attack 30, card 55] beats [card 50, turn end
                // 45].
                return b.Last().Point - a.Last().Point;
            });

            resultActionResultList.ForEach((List<CPUActionResult> a) =>
            {
                string debugActionLog = string.Join(",", a.Select((CPUActionResult c) => { return c.CpuActionInfo.CpuAction.ToString(); }).ToArray());
            });


            int resultMaxPoint = resultActionResultList.Max((List<CPUActionResult> a) => { return a.Last().Point; });
            // Every sequence that ties the top final score is kept, and the shuffle below picks
            // among them at random, so equal outcomes do not always lead to the same first step.
            var maxPointActionResultList = resultActionResultList.Where((List<CPUActionResult> a) => a.Last().Point == resultMaxPoint).ToList();

            // 複数のActionResultList.Lastの点数が同点の場合はシャッフル
            ListUtil.Shuffle(maxPointActionResultList);
            // The list is not empty here: both paths that reach this point add at least one
            // sequence, and the recursive path only runs when the candidate list is not empty.
            return maxPointActionResultList.First();
        }

        /// <summary>
        /// ログの吐き出し
        /// </summary>
        /// <param name="format"></param>
        /// <param name="args"></param>
        [System.Diagnostics.Conditional("ENABLED_LOG")]
        public void Log(string format, params object[] args)
        {
        }

        /// <summary>
        /// Wraps a card use, its drop target and its optional choice target into an action and
        /// scores it through _Action; the increment affects only this method's copy of
        /// actionTryNum.
        /// </summary>
        private CPUActionResult _ThinkUseCardToField(
            BattleInfo battleInfo,
            CardInfo cardInfo,
            BattleTargetInfo dropBattleTargetInfo,
            BattleTargetInfo choiceBattleTargetInfo,
            int actionNum,
            int actionTryNum)
        {

            var cpuActionInfo = CPUActionInfo.CreateUseCardAction(
                cardInfo,
                dropBattleTargetInfo,
                choiceBattleTargetInfo
            );
            return _Action(cpuActionInfo, battleInfo, actionNum, actionTryNum++);
        }

        /// <summary>
        /// Builds and scores a card use in the same way as _ThinkUseCardToField; callers use it
        /// when the drop target is not a single slot.
        /// </summary>
        private CPUActionResult _ThinkUseCardToGuardian(
            BattleInfo battleInfo,
            CardInfo cardInfo,
            BattleTargetInfo dropBattleTargetInfo,
            BattleTargetInfo choiceBattleTargetInfo,
            int actionNum,
            int actionTryNum)
        {

            var cpuActionInfo = CPUActionInfo.CreateUseCardAction(
                cardInfo,
                dropBattleTargetInfo,
                choiceBattleTargetInfo
            );
            return _Action(cpuActionInfo, battleInfo, actionNum, actionTryNum++);
        }

        /// <summary>
        /// Expands one drop target of a card that also has a choice step into scored candidates. A
        /// single-slot drop gives at least one candidate; any other drop gives one per user among
        /// the choice candidates.
        /// </summary>
        private List<CPUActionResult> _ThinkUseCardWithChoice(
            BattleInfo battleInfo,
            CardInfo cardInfo,
            BattleTargetInfo dropBattleTargetInfo,
            BattleUser cpuUser,
            BattleTargetInfoIterator battleTargetInfoIterator,
            SkillTarget choiceSkillTarget,
            int actionNum,
            int actionTryNum)
        {

            List<CPUActionResult> tempActionResultList = new List<CPUActionResult>();

            // For a single-slot drop, the choice candidates are computed from that slot's field
            // index.
            if (dropBattleTargetInfo.IsSingleTargetUnit())
            {
                // ターゲット候補
                var choiceTargetCandidateBattleTargetInfo = choiceSkillTarget.GetBattleTargetInfo(battleInfo, cpuUser.UserId, dropBattleTargetInfo.GetSingleTargetFieldArea().GetSingleFieldIndex());
                // Set inside the lambda below; it decides whether the null-choice fallback is
                // needed.
                bool hasValidChoiceTarget = false;

                // フィールド
                battleTargetInfoIterator.ForEachFieldIndex(choiceTargetCandidateBattleTargetInfo, (uint choiceTargetUserId, uint choiceTargetFieldIndex) =>
                {
                    var choiceCandidateBattleTargetInfo = new BattleTargetInfo(cpuUser.UserId, new TargetFieldArea(choiceTargetFieldIndex, choiceTargetUserId));
                    var targetValidator = new Validator.TargetValidator(choiceSkillTarget, choiceCandidateBattleTargetInfo, battleInfo);

                    // Only choices that pass validation against this drop target are simulated.
                    if (targetValidator.ValidateWithBattleTargetInfo(dropBattleTargetInfo).IsValid)
                    {
                        hasValidChoiceTarget = true;

                        tempActionResultList.Add(_ThinkUseCardToField(battleInfo, cardInfo, dropBattleTargetInfo, choiceCandidateBattleTargetInfo, actionNum, actionTryNum));
                    }
                });

                // フィールドで有効なターゲットがなかった場合
                if (!hasValidChoiceTarget)
                {
                    // Keeps the card playable with no choice target, so a card whose choice has no
                    // valid slot is still scored.
                    tempActionResultList.Add(_ThinkUseCardToField(battleInfo, cardInfo, dropBattleTargetInfo, null, actionNum, actionTryNum));
                }
            }
            else
            {
                // ターゲット候補
                var choiceCandidateBattleTargetInfo = choiceSkillTarget.GetBattleTargetInfo(battleInfo, cpuUser.UserId, 9999u);

                // ガーディアン
                battleTargetInfoIterator.ForEachBattleUser(choiceCandidateBattleTargetInfo, (BattleUser targetUser) =>
                {
                    var targetUserBattleTargetInfo = new BattleTargetInfo(cpuUser.UserId, targetUser.UserId);
                    var hasChoiceTarget = false;

                    if (choiceCandidateBattleTargetInfo.HasAnyTarget())
                    {
                        var targetValidator = new Validator.TargetValidator(choiceSkillTarget, choiceCandidateBattleTargetInfo, battleInfo);
                        // Validity is checked on the whole candidate set against the drop target,
                        // not on targetUser, so inside this loop it comes out the same for every
                        // user.
                        hasChoiceTarget = targetValidator.ValidateWithBattleTargetInfo(dropBattleTargetInfo).IsValid;
                    }

                    // ターゲット選択時にガーディアン選択した場合
                    if (hasChoiceTarget)
                    {
                        tempActionResultList.Add(_ThinkUseCardToGuardian(battleInfo, cardInfo, dropBattleTargetInfo, targetUserBattleTargetInfo, actionNum, actionTryNum));
                    }
                    else // いない場合
                    {
                        // With no valid choice, the user still yields a candidate, played with a
                        // null choice target.
                        tempActionResultList.Add(_ThinkUseCardToGuardian(battleInfo, cardInfo, dropBattleTargetInfo, null, actionNum, actionTryNum));
                    }
                });

            }

            return tempActionResultList;
        }

        /// <summary>
        /// For cards with no choice step, each drop target gives exactly one candidate;
        /// IsSingleTargetUnit only decides which of the two builders is used.
        /// </summary>
        private List<CPUActionResult> _ThinkUseCardWithoutChoice(
            BattleInfo battleInfo,
            CardInfo cardInfo,
            BattleTargetInfo dropBattleTargetInfo,
            int actionNum,
            int actionTryNum)
        {

            List<CPUActionResult> tempActionResultList = new List<CPUActionResult>();

            if (dropBattleTargetInfo.IsSingleTargetUnit())
            {
                tempActionResultList.Add(_ThinkUseCardToField(battleInfo, cardInfo, dropBattleTargetInfo, null, actionNum, actionTryNum));
            }
            else
            {
                tempActionResultList.Add(_ThinkUseCardToGuardian(battleInfo, cardInfo, dropBattleTargetInfo, null, actionNum, actionTryNum));
            }

            return tempActionResultList;
        }

        /// <summary>
        /// One simulated step: the action, the state it produced, its depth, its try number and
        /// that state's score.
        /// </summary>
        public struct CPUActionResult
        {
            public CPUActionResult(CPUActionInfo actionInfo, BattleInfo result, int actionNum, int actionTryNumber, int point)
            {
                this.CpuActionInfo = actionInfo;
                this.ResultBattleInfo = result;
                this.ActionNumber = actionNum;
                this.ActionTryNumber = actionTryNumber;
                this.Point = point;
            }

            /// <summary>
            /// The state after this step; the next level of _Think searches from it.
            /// </summary>
            public BattleInfo ResultBattleInfo { get; private set; }

            public int ActionNumber { get; private set; }

            public int ActionTryNumber { get; private set; }

            public CPUActionInfo CpuActionInfo { get; private set; }

            public int Point { get; private set; }
        }
    }
}
