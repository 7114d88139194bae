/*
 * Battle effect display levels as uint codes, from simplifying every effect to simplifying none.
 */
namespace Mana.GameComponent.Battle.UI.Menu
{
    public enum EffectSetting : uint
    {
        ALL = 0,            //　すべてのエフェクトを簡易表示する
        NOT_IN_SUMMON = 101,//　召喚演出以外を簡易表示する
        NONE = 200,              //　簡易表示しない
    }
}
