/*
 * Builds the CPU AI logic for a battle. It picks a feature parameter id, using InitParam.AILogicId
 * when the logic type is Evaluation and that id is positive, and 1 otherwise. It loads the
 * CpuFeatureModel from the repository only when none was passed in. It then builds evaluation
 * logic, swaps in a dedicated subclass for one opponent guardian id, and wraps the result in
 * ManualAILogic when the type is Manual.
 */
namespace Mana.Model.Battle.CPU {
	using Mana.Model.MasterData;
	using Mana.Repository.MasterData;

    public class AIFactory {
        private static readonly uint _defaultAILogicID = 1;

        public static CPUAILogicBase Build(BattleInfo battleInfo, CpuFeatureModel cpuFeatureModel = null) {
            CPUAILogicBase cpuAILogic = null;

            // The starting value is overwritten in both branches below.
            uint cpuFeatureId = 1;
            // 評価AIロジック用の汎用CPU特性パラメータIDを、初期化パラメーター（BattleInfo.InitParam）から取得し
            if (battleInfo.InitParam.AILogicType == AILogicType.Evaluation && battleInfo.InitParam.AILogicId > 0) {
                cpuFeatureId = battleInfo.InitParam.AILogicId;
            } else {
                // 指定が無ければ下のデフォルトIDで
                cpuFeatureId = _defaultAILogicID;
            }

            // DBのマスターデータから汎用CPU特性パラメータを取得
            // バトルの初期化パラメータから（ネットバトル）対象となるCpuFeatureModelが渡される場合があるので、nullの場合のみロードする
            if (cpuFeatureModel == null) {
                // The chosen id matters only here; a model that is passed in is used as is.
                CpuFeatureRepository cpuFeatureRepository = new CpuFeatureRepository();
                cpuFeatureModel = cpuFeatureRepository.CreateById(cpuFeatureId);
            }

            // 評価関数AIロジックを生成
            EvaluationFunctionAILogic evaluationFunctionAILogic = new EvaluationFunctionAILogic(cpuFeatureModel);

            // 特定のCPUの場合は特殊処理を実施
            AILogicType aiLogicType = battleInfo.InitParam.AILogicType;
            uint opponentGuardianId = battleInfo.OpponentUser.GuardianId;
            switch (opponentGuardianId) {
                // Guardian_599_AILogic is stored in an EvaluationFunctionAILogic variable, so it
                // also takes the place of that logic in the Manual wrapper.
                case 599:    // 後期型＝クロスワーズ

                    evaluationFunctionAILogic = new Guardian_599_AILogic(cpuFeatureModel);
                    
                    break;
                default:
                    break;
            }

            switch (aiLogicType) {
                case AILogicType.Evaluation:
                    cpuAILogic = evaluationFunctionAILogic;
                    break;
                case AILogicType.Manual:
                    // Manual logic gets the evaluation logic, or its guardian-specific
                    // replacement, as its constructor argument.
                    cpuAILogic = new ManualAILogic(evaluationFunctionAILogic);
                    break;
                // Any other type falls back to the plain evaluation logic.
                default:
                    cpuAILogic = evaluationFunctionAILogic;
                    break;
            }

            return cpuAILogic;
        }
    }
}
