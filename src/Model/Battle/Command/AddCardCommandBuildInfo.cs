using System.Collections.Generic;
using Mana.Model.Card;
using Mana.Model.MasterData;

namespace Mana.Model.Battle.Command
{
    /// <summary>
    /// Has no constructor; the protected setters let only this class or its subclasses fill in the
    /// card types, tribes, condition and alliance.
    /// </summary>
    public class AddCardCommandBuildInfo : CommandBuildInfo
    {
        public List<CardType> AddCardTypeList { get; protected set; }
        public CardTribeModel CardTribeModel1 { get; protected set; }
        public CardTribeModel CardTribeModel2 { get; protected set; }
        public CompareReferenceCondition CompareReferenceCondition { get; protected set; }
        public uint TargetAllianceId { get; protected set; }
    }
}
